/*
 * A profile page consists of its Control, a Modified flag with a change event, input checking,
 * data transfer, and load and unload steps.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Common;
using WelreTia;

namespace Zenmevio.Client.Pc
{
  public interface IProfileControl
  {
    Control Control { get;}
    bool Modified { get;}
    event EventHandler ModifiedChanged;
    bool UpdateData(bool update);
    bool CheckUserInput();
    bool ControlLoad();
    bool ControlUnload();
  }
}
