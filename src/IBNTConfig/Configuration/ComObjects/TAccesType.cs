using System;
using System.Windows;
using FenteVo.IBNTConfig.Utils;

namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
  // Types of access to data.
  // Types of access can be summarized logically such as flags (e.g. Read | Write gives ReadWrite).
  [Flags]
  public enum TAccesType { None = 0, Read = 1, Write = 2, ReadWrite = Read | Write };
}
