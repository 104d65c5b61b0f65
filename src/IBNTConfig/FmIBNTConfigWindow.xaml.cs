/*
 * Setting the configuration prepares its communication objects and then binds them to the window's
 * controls; a null configuration is stored without any of that.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenteVo.IBNTConfig.Configuration;
using FenteVo.IBNTConfig.Configuration.ComObjects;
using FenteVo.IBNTConfig.Utils;
using FenteVo.IBNTConfig.DataObject;
using FenteVo.IBNTConfig.Communication.GPS;
using FenteVo.IBNTConfig.DataObject.DateTime;

namespace FenteVo.IBNTConfig
{
  public partial class TIBNTConfigWindow : Window
  {
    public TIBNTConfiguration IBNTConfig
    {
      get { return FIBNTConfig; }

      set
      {
        FIBNTConfig = value;
        if (FIBNTConfig != null)
        {
          // InitComponent walks CommObjects, so they must be initialized first.
          FIBNTConfig.CommObjects.InitCommObjs();
          InitComponent();
        }
      }

    }
  }
}
