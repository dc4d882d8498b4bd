using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
	public class ImageButton : System.Windows.Forms.Control
	{
		/// <summary>
		/// Indicate whether background must to be repainted
		/// </summary>
		private bool _needEraseBkgnd;
		/// <summary>
		/// Indicate normal/hover/pushed/disable
		/// </summary>
		private ButtonState2 _state;
		/// <summary>
		/// Indicate whether resize the size to the image size automatically
		/// </summary>
		private bool _autoSizeToImage;
		/// <summary>
		/// Nomal state image
		/// </summary>
		private System.Drawing.Image _normalBackgroundImage;
		/// <summary>
		/// Hover state image
		/// </summary>
		private System.Drawing.Image _hoverBackgroundImage;
		/// <summary>
		/// Pushed state image
		/// </summary>
		private System.Drawing.Image _pushedBackgroundImage;
		/// <summary>
		/// Disable state image
		/// </summary>
		private System.Drawing.Image _disableDackgroundImage;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Indicate whether background must to be repainted
		/// </summary>
		public bool NeedEraseBkgnd
		{
			get { return _needEraseBkgnd; }
			set { _needEraseBkgnd = value;}
		}

		/// <summary>
		/// Indicate whether resize the size to the image size automatically
		/// </summary>
		public bool AutoSizeToImage
		{
			get { return _autoSizeToImage; }
			// The flag is always stored; the control is resized only when it is set and the
			// current state has an image.
			set
			{
				_autoSizeToImage = value;
				if(value && CurrentBackgroundImage!=null)
				{
					Size = CurrentBackgroundImage.Size;
				}
			}
		}

		/// <summary>
		/// Nomal state image
		/// </summary>
		public System.Drawing.Image NormalBackgroundImage
		{
			get { return _normalBackgroundImage; }
			// Setting an image does not trigger a repaint; it shows on the next paint or state
			// change.
			set { _normalBackgroundImage = value; }
		}

		/// <summary>
		/// Hover state image
		/// </summary>
		public System.Drawing.Image HoverBackgroundImage
		{
			get { return _hoverBackgroundImage; }
			set { _hoverBackgroundImage = value; }
		}

		/// <summary>
		/// Pushed state image
		/// </summary>
		public Image PushedBackgroundImage
		{
			get { return _pushedBackgroundImage; }
			set { _pushedBackgroundImage = value; }
		}

		/// <summary>
		/// Disable state image
		/// </summary>
		public Image DisableDackgroundImage
		{
			get { return _disableDackgroundImage; }
			set { _disableDackgroundImage = value; }
		}

		/// <summary>
		/// Return current apparent image
		/// </summary>
		private System.Drawing.Image CurrentBackgroundImage
		{
			get
			{
				Image image = null;
				switch(_state)
				{
					case(ButtonState2.Normal):
					{
						image = _normalBackgroundImage;
						break;
					}
					case(ButtonState2.Hover):
					{
						image = _hoverBackgroundImage;
						break;
					}
					case(ButtonState2.Pushed):
					{
						image = _pushedBackgroundImage;
						break;
					}
					case(ButtonState2.Disable):
					{
						image = _disableDackgroundImage;
						break;
					}
					default:
					{
						image = null;
						break;
					}
				}
				return image;
			}
		}

		public ImageButton()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Transparent BackColor is accepted only after SupportsTransparentBackColor is
			// enabled, so these two lines must stay in this order.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;
			AutoSizeToImage = true;
		}

		/// <summary>
		/// Draw button with respect to its current state
		/// </summary>
		private void DrawButton()
		{
			if (CurrentBackgroundImage != null)
			{
				// Reading Handle creates the window if it does not exist yet, and this paints
				// outside the normal paint cycle.
				using (Graphics g = Graphics.FromHwnd(this.Handle))
				{
					// Invalidate plus Update forces a synchronous repaint, so the area behind the
					// button is cleared before the image is drawn again on top.
					if (this._needEraseBkgnd)
					{
						this.Invalidate();
						this.Update();
					}
					g.DrawImage(CurrentBackgroundImage, new Point(0,0));
				}
			}
		}

		/// <summary>
		/// Event handler when mouse enter
		/// </summary>
		/// <param name="e">event argument</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			_state = ButtonState2.Hover;
			DrawButton();
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Event handler when mouse leave
		/// </summary>
		/// <param name="e">event argument</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			_state = ButtonState2.Normal;
			DrawButton();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Event handler when mouse down
		/// </summary>
		/// <param name="mevent">event argument</param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			// Only the left button switches to the pushed image.
			if (mevent.Button == System.Windows.Forms.MouseButtons.Left)
			{
				_state = ButtonState2.Pushed;
				DrawButton();
			}
			base.OnMouseDown(mevent);
		}

		/// <summary>
		/// Event handler when mouse up
		/// </summary>
		/// <param name="mevent">event argument</param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			if (mevent.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// A release inside the button returns to hover and a release outside returns to
				// normal.
				if (ClientRectangle.Contains(mevent.X, mevent.Y))
				{
					_state = ButtonState2.Hover;
				}
				else
				{
					_state = ButtonState2.Normal;
                }
			    DrawButton();
			}
			base.OnMouseUp(mevent);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// When the current state has no image, nothing is drawn and the Paint event is not
			// raised.
			if (CurrentBackgroundImage != null)
			{
				pe.Graphics.DrawImage(CurrentBackgroundImage, new Point(0,0));
				base.OnPaint(pe);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The state images are not disposed here, so whoever assigns them keeps ownership.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
