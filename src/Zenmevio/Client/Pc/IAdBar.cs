using System;
using WelreTia;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 广告条提供者接口
    /// </summary>
    public interface IAdBar : IDisposable
    {                
        /// <summary>
        /// 广告条控件
        /// </summary>
        Control Bar {get;}
        /// <summary>
        /// 目标广告Uri，如果为空，则不显示广告条
        /// </summary>
        string TargetUrl { get; set; }
    }
}
