/*
 * Declares a contact tree control that adds no members of its own, so all behaviour comes from
 * ContactTreeCtrl.
 */
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class AmigoTree : ContactTreeCtrl
    {
        public AmigoTree()
        {
        }
    }
}
