/*
 * A WinForms control that draws a score bar: a grey background, a textured fill whose width is
 * proportional to Value within Minimum..Maximum, an outer frame and an inner frame, and a
 * "Value/Maximum" label. OnSizeChanged builds a cached texture bitmap, and OnPaint only copies
 * part of it through FillImageBar. Hovering shows a tooltip with either the full score or the
 * points still missing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Zenmevio.Client.Pc.Properties;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
namespace Zenmevio.Client.Pc.Options
{
	public class ScoreProgressBar : UserControl
	{
		private int _min = 0;
		private int _max = 100;
		private int _value = 0;

		Color _textColor = Color.Black;
		Font _textFont = DefaultFont;

		Color _frameColor = Color.FromArgb(179, 187, 177);
		Color _inerframeColor = Color.FromArgb(24, 58, 104);
		Color _backColor = Color.FromArgb(220, 220, 220);

		Color _progressColor1 = Color.FromArgb(100, 250, 100);
		Color _progressColor2 = Color.FromArgb(200, 250, 200);
		Image _imageBar = null;
		private ToolTip tip = new ToolTip();

		public ScoreProgressBar() :base(){
			this.BackColor = Color.Transparent;

			DoubleBuffered = true;
			this.MouseHover += new EventHandler(ScoreProgressBar_MouseHover);
		}

		private void ScoreProgressBar_MouseHover(object sender, EventArgs e)
		{
			if (Value == Maximum)
			{
				tip.Show(String.Format(StringTable.scoreMaxTip, Maximum), this);
			}
			else
			{
				try
				{
					// The remaining points are Maximum minus Value, so Maximum 100 and Value 70
					// show 30. Any exception from building or showing the tip is logged rather
					// than thrown.
					int tipValue = Convert.ToInt32(Maximum) - Convert.ToInt32(Value);
					tip.Show(String.Format(StringTable.scorcTip, Value, tipValue), this);
				}
				catch (Exception ex)
				{
					ClientLogger.WriteGeneral("异常："+ex.ToString());
				}
			}
		}

		#region //属性，字体类

		/// <summary>
		/// 文字颜色
		/// </summary>
		public Color TextColor
		{
			get
			{
				return _textColor;
			}
			set
			{
				_textColor = value;
			}
		}
		public Font TextFont
		{
			get
			{
				return _textFont;
			}
			set
			{
				_textFont = value;
			}
		}

		#endregion

		#region //属性，进度条

		public int Value
		{
			get
			{
				return _value;
			}
			set
			{
				// A value outside Minimum..Maximum is ignored, not clamped. Changing Minimum or
				// Maximum never adjusts Value, so Value can end up outside a narrowed range.
				if (_min <= value && value <= _max && _value != value)
				{
					_value = value;

					Invalidate();
				}
			}
		}
		public int Maximum
		{
			get
			{
				return _max;
			}
			set
			{
				if (_max != value)
				{
					_max = value;
					Invalidate();
				}
			}
		}
		public int Minimum
		{
			get
			{
				return _min;
			}
			set
			{
				if (_min != value)
				{
					_min = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region //WinFormOverride

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Paint the Back
			int valueWidth = _max == _min ? 0 : (this.Width - 2) * (_value-_min) / (_max - _min);

			// valueWidth, computed just above, maps Value onto the inner width. With Width 102,
			// range 0..100 and Value 25, it is 100*25/100 = 25 pixels. An equal Minimum and
			// Maximum gives 0 instead of dividing by zero.
			using (Brush brush = new SolidBrush(_backColor))
			{
				e.Graphics.FillRectangle(brush, new Rectangle(1, 1, this.Width - 2, this.Height - 2));
			}

			// Paint the Value
			if (_value !=0 )
			{
				// The fill starts at x=2 and is two pixels narrower than valueWidth, clamped at
				// zero. It is skipped when Value is 0, not when Value equals Minimum.
				FillImageBar(e.Graphics, new Rectangle(2, 2, valueWidth-2<0?0:valueWidth-2, this.Height - 4));
			}

			#region 边框
			using (Pen pen = new Pen(_frameColor, 1.0f))
			{
				e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
			}
			using (Pen pen = new Pen(_inerframeColor, 1.0f))
			{
				// The inner frame spans only the filled width, so it outlines the progress rather
				// than the whole control.
				e.Graphics.DrawRectangle(pen, new Rectangle(1, 1, valueWidth-1<0?0:valueWidth-1, this.Height - 3));
			}
			#endregion

			#region 字符串
			StringFormat format = new StringFormat();

			// 居中
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.None;

			using (Brush brush = new SolidBrush(_textColor))
			{
				// The label is drawn twice with complementary clips. It is white inside the filled
				// area and black over the rest, so the colour changes where the bar ends. The last
				// clip stays set on the Graphics.
				e.Graphics.Clip = new Region(new Rectangle(2, 2, valueWidth - 1 < 0 ? 0 : valueWidth - 1, this.Height - 4));
				e.Graphics.DrawString(string.Format("{0}/{1}", Value,Maximum), _textFont,new SolidBrush(Color.White), new Rectangle(0, 0, this.Width, this.Height), format);
				e.Graphics.Clip = new Region(new Rectangle(1 + valueWidth, 2, this.Width -4- valueWidth, this.Height - 4));
				e.Graphics.DrawString(string.Format("{0}/{1}", Value, Maximum), _textFont, new SolidBrush(Color.Black), new Rectangle(0, 0, this.Width, this.Height), format);				
			}
			#endregion
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (_imageBar != null)
			{
				_imageBar.Dispose();
				_imageBar = null;
			}

			if (this.Width > 4 && this.Height > 4)
			{
				// The bitmap is 4 pixels smaller in each dimension than the control. Controls of 4
				// pixels or less get no bitmap, and FillImageBar then draws nothing.
				_imageBar = new Bitmap(this.Width - 4, this.Height - 4, PixelFormat.Format32bppRgb);

				using (Graphics g = Graphics.FromImage(_imageBar))
				{
					using (Brush brush = new TextureBrush(Resources.pgbBackimage))
					{
						g.FillRectangle(brush, new Rectangle(0, 0, _imageBar.Width, _imageBar.Height));
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (_imageBar != null)
			{
				_imageBar.Dispose();
			}

			base.Dispose(disposing);
		}

		protected override void WndProc(ref Message m)
		{
			// These three message codes are answered with a zero result and never reach the base
			// handler.
			if (m.Msg == 14 ||
				m.Msg == 13 ||
				m.Msg == 20)
			{
				m.Result = IntPtr.Zero;
				return;
			}

			base.WndProc(ref m);
		}

		#endregion

		#region //绘制进度条

		private void FillImageBar(Graphics g, Rectangle rect)
		{
			if (_imageBar != null)
			{
				// The source rectangle has the same width as the destination, so the left part of
				// the texture is copied unscaled instead of being stretched.
				g.DrawImage(_imageBar, rect, new Rectangle(0, 0, rect.Width, _imageBar.Height), GraphicsUnit.Pixel);
			}
		}
		#endregion
	}
}
