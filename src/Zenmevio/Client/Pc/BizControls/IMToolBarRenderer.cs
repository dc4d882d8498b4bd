/*
 * Professional tool strip renderer for IMToolstrip that turns off rounded edges, copies the
 * strip's back color when it is built, and draws nothing for the panel background or the strip
 * border.
 */
using System.Windows.Forms;
using Zenmevio.Client.Pc.XControlStyle;
using Zenmevio.Client.Pc.Theme;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Zenmevio.Client.Pc.BizControls
{
	/// <summary>
	/// 工具栏的渲染
	/// </summary>
	public class IMToolBarRenderer:ToolStripProfessionalRenderer
	{
		protected Color backColor;
		public IMToolBarRenderer(IMToolstrip ts)
		{
			this.RoundedEdges = false;
			this.backColor = ts.BackColor;
		}

		protected override void OnRenderToolStripPanelBackground(ToolStripPanelRenderEventArgs e)
		{
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			
		}


	}
}
