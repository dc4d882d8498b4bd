/*
 * Tip control built on XTipEx that draws a one-pixel line in LineColor along its bottom edge and
 * makes itself one pixel taller than its text box to leave room for that line.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Security.Permissions;

using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Utils.TagParser;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
	/// <summary>
	/// Summary description for XConversationTip.
	/// </summary>
	public class XConversationTip : XTipEx
	{
		private Color _lineColor = Color.FromArgb(255, 255, 255);
		public Color LineColor
		{
			get { return this._lineColor; }
			set
			{
				this._lineColor = value;
			}
		}

		protected override void ResizeHeight()
		{
			// The selection is moved back to the start only when the height is about to change.
			if (this.Height != this.richTextBox1.Height + 1)
			{
				this._tipEditShowMgr.SelectionStart = 0;
			}
			this.Height = this.richTextBox1.Height + 1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.Visible)
			{
				using (Pen p = new Pen(this._lineColor))
				{
					e.Graphics.DrawLine(p, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1));
				}
			}
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);

			// A transparent back color is not copied to the rich text box, which keeps its own
			// color in that case.
			if (this.BackColor != Color.Transparent)
			{
				this.richTextBox1.BackColor = this.BackColor;
			}

		}
	}
}
