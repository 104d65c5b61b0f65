using System.Security.Cryptography;

namespace FenteVo.IBNTConfig.Configuration
{
  /// <summary>
  /// Values follow declaration order from 0, so reordering changes any stored or cast number.
  /// </summary>
  public enum TComState { Initializing, Connecting, VerificationAC, Disconnected, Connected, FWUploaded };

  // Success of loading of communication objects and other data used in communication. Order of priority is same as order in which the values are defined.
  public enum TLoadCODataResult { OK, UnsupportedVersion, MissingVersion, InvalidFileFormat, VersionMismatch, NoComObjects };

}
