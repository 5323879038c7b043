/*
 * Event data carrying a single LogConfigAction value to its handlers.
 */
using System;

namespace CentralViewLib.LnLogs
{
  public class LogCfgEventArgs : EventArgs 
  {
    public LogConfigAction action { get; set; }
  }
}
