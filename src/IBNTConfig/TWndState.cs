/*
 * Window lifecycle states: initializing, ready, waiting and closing.
 */
using System.Net.NetworkInformation;
using System.Windows;
using FenteVo.Communication.InteliComServer;
using FenteVo.IBNTConfig.Properties;
using System.Windows.Interop;

namespace FenteVo.IBNTConfig
{
  public enum TWndState { Initializing, Ready, Waiting, Closing };
}
