using System.Windows.Media;
using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig
{
  /// <summary>
  /// Tag of a bound control: its communication object and the border colours for a good and a
  /// failed value.
  /// </summary>
  public class TControlDataObj
  {
    public TCustomIBCommObj ComObj { get; set; }
    public Brush OKColor { get; set; }
    public Brush ErrorColor { get; set; }
  }
}
