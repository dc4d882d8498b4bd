/*
 * A button control that draws one of four equal-width horizontal slices of a sprite strip, chosen
 * by the current button state. Mouse events and Enabled changes update the state, and then the
 * parameterless do_paint redraws at once through a Graphics made from the window handle, without
 * waiting for a Paint message. OnPaint and OnPaintBackground reuse the same drawing routine. A
 * tooltip holds the prompt text and is switched on and off as the pointer enters and leaves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
	/// <summary>
	/// Summary description for imagebutton_widget.
	/// </summary>
	public class imagebutton_widget : UserControl
	{

		/// <summary>
		/// Each value selects a quarter of the strip: normal the first, up the second, down the
		/// third and disable the last.
		/// </summary>
		enum button_state_type
		{
			normal = 0,
			up = 1,
			down = 2,
			disable = 4,
		}

		private button_state_type m_buttonstate = button_state_type.normal;
		/// <summary>
		/// True from mouse down until mouse up, so re-entering the control while the button is
		/// still held shows the down slice again.
		/// </summary>
		private bool m_toggling = false;
		private bool m_mouseover = false;
		private System.Drawing.Image m_state_image;
		private System.ComponentModel.IContainer components;
		private ToolTip m_tooltip = new ToolTip();

		public System.Drawing.Image state_image
		{
			get
			{
				return m_state_image;
			}
			set
			{
				m_state_image = value;
				if ( m_state_image != null )
				{
					// The control is sized to one slice; for example, a 400x30 strip gives a
					// 100x30 control, using integer division.
					Size = new Size( m_state_image.Width / 4, m_state_image.Height );
				}
				// force handle creation
				IntPtr handle = Handle;
				// Reading Handle first makes IsHandleCreated true, so do_paint does not return
				// early on a control that has not yet been shown.
				do_paint();
			}
		}

		public string prompt
		{
			get {return m_tooltip.GetToolTip( this );}
			set
			{
				// A null value is ignored, so the previous tooltip text stays.
				if(value == null)
				{
					return;
				}

				m_tooltip.SetToolTip(this, value);
			}
			
		}
		
		

		public imagebutton_widget()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			m_tooltip.ShowAlways = true;
		}

		/// <summary>
		/// Renders the slice into an off-screen bitmap the size of the client area and then copies
		/// it to g in one call. With a 400-pixel strip, up starts at x 100, down at 200 and disable
		/// at 300, each 100 wide and stretched to rect.
		/// </summary>
		void do_paint( System.Drawing.Graphics g )
		{
			if ( m_state_image == null )
			{
				return;
			}
			if ( ClientRectangle.Width == 0 || ClientRectangle.Height == 0 )
			{
				return;
			}
			Rectangle rect = Rectangle.FromLTRB(0, 0, ClientRectangle.Width, ClientRectangle.Height);
			using(Bitmap bitmap = new Bitmap(rect.Width, rect.Height))
			{
				using(Graphics gr = System.Drawing.Graphics.FromImage(bitmap))
				{
					switch ( m_buttonstate )
					{
						case button_state_type.normal:
							gr.DrawImage( m_state_image, rect , 0, 0, m_state_image.Width / 4, m_state_image.Height, GraphicsUnit.Pixel );
							break;
						case button_state_type.up:
							gr.DrawImage( m_state_image, rect, m_state_image.Width / 4, 0, m_state_image.Width / 4, m_state_image.Height, GraphicsUnit.Pixel );
							break;
						case button_state_type.down:
							gr.DrawImage( m_state_image, rect, m_state_image.Width / 2, 0, m_state_image.Width / 4, m_state_image.Height, GraphicsUnit.Pixel );
							break;
						case button_state_type.disable:
							gr.DrawImage( m_state_image, rect, m_state_image.Width  * 3 /4, 0, m_state_image.Width / 4, m_state_image.Height, GraphicsUnit.Pixel );
							break;
					}
					// vs.net designtime 
					//
					if ( DesignMode )
					{
						using ( Pen pen = new Pen (Color.BlueViolet) )
						{
							g.DrawRectangle( pen, rect );
						}
					}
				}

				g.DrawImage(bitmap, this.ClientRectangle.Location);
			}
		}

		/// <summary>
		/// Draws immediately, outside the Paint cycle, and returns without drawing if the control
		/// is disposed, has no handle or has an empty client area.
		/// </summary>
		void do_paint()
		{
			try
			{
				if (IsDisposed || !IsHandleCreated)
				{
					return;
				}
				
				if(ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
				{
					return;
				}
				using(Graphics g = System.Drawing.Graphics.FromHwndInternal(Handle))
				{
					do_paint(g);
				}
			}
			catch{}
		}

		/// <summary>
		/// Without an image, default painting is used; with one, the slice covers the whole client
		/// area.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if ( m_state_image == null )
			{
				base.OnPaint(e);
				return;
			}

			do_paint(e.Graphics);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if ( m_state_image == null )
			{
				base.OnPaintBackground(e);
				return;
			}

			do_paint(e.Graphics);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// protect
			if ( ! Enabled )
			{
				return;
			}
			// Mouse up later picks up if the pointer is released inside the client area and normal
			// otherwise.
			m_toggling = true;
			m_buttonstate = button_state_type.down;
			do_paint();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// protect
			if ( ! Enabled )
			{
				return;
			}
			m_toggling = false;
			if ( this.ClientRectangle.Contains( e.Location ) )
				m_buttonstate = button_state_type.up;
			else
				m_buttonstate = button_state_type.normal;
			do_paint();
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Only crossing the control's edge changes state, so moves that stay inside or outside
			// do not repaint.
			if ( m_mouseover )
			{
				if ( ! this.ClientRectangle.Contains( e.Location ) )
				{
					m_tooltip.Active = false;
					// protect				
					if ( Enabled )
					{
						m_mouseover = false;
						m_buttonstate = button_state_type.normal;
						do_paint();
					}
				}
			}
			else
			{
				if ( this.ClientRectangle.Contains( e.Location ) )
				{
					// The tooltip still shows on a disabled control, but its state is left as it
					// is.
					m_tooltip.Active = true;
					// protect

					if ( ! Enabled )
					{
						return;
					}
					m_mouseover = true;
					if ( m_toggling )
					{
						m_buttonstate = button_state_type.down;
					}
					else
					{
						m_buttonstate = button_state_type.up;
					}
					do_paint();
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_tooltip.Active = false;


			if ( ! Enabled )
			{
				return;
			}

			m_mouseover = false;
			m_buttonstate = button_state_type.normal;
			do_paint();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Enabling always returns to normal, even when the pointer is over the control.
			if(Enabled)
			{
				m_buttonstate = button_state_type.normal;
			}
			else
			{
				m_buttonstate = button_state_type.disable;
			}
			do_paint();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			// 
			// imagebutton_widget
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
