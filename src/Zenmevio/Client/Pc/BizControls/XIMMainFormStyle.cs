/*
 * Main form style that registers itself with ThemeManager as XIMMainForm when constructed and,
 * when loading a theme element, takes its TitleImage attribute as an image from ThemeManager.
 */
using System.Xml;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.XControlStyle;
using System.Drawing;

namespace Zenmevio.Client.Pc.BizControls
{
	/// <summary>
	/// 主窗体的样式
	/// </summary>
	public class XIMMainFormStyle:StyleBase
	{
		#region 成员变量

		private Image _titleImage;
		#endregion

		#region 构造函数
		public XIMMainFormStyle()
		{
			ThemeManager.RegisterThemeName("XIMMainForm", this);
		}
		#endregion

		#region 方法
		protected override void LoadStyle(XmlElement elem)
		{
			if (elem.HasAttribute("TitleImage"))
			{
				this.TitleImage = ThemeManager.GetImage(elem.GetAttribute("TitleImage"));
			}
		}
		#endregion

		#region 属性

		public Image TitleImage
		{
			get
			{
				return this._titleImage;
			}
			set
			{
				// The previous image is disposed before it is replaced, so nothing else should
				// keep using an image once another has been assigned.
				if (this._titleImage != null)
				{
					this._titleImage.Dispose();
				}
				this._titleImage = value;
			}
		}
		#endregion

	}
}
