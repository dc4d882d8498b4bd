/*
 * Lists option categories, builds an IOptionsControl for each OptionsItem, and takes connection
 * failure error codes.
 */
using System.Windows.Forms;
using Zenmevio.Common;
using WelreTia;

namespace Zenmevio.Client.Pc
{
  public interface IOptionsManager
  {
    OptionsCategory[] Categories { get; }
    IOptionsControl CreateOptionsControl(OptionsItem oi);
    void HandleConnectionFailed(IFrameworkWindow wnd, int ErrorCode);
  }
}
