using System.Windows;

namespace FenteVo.IBNTConfig
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
  }
}
