/*
 * Keeps an ordered list of elements for an EForm and forwards paint, resize and mouse events to
 * them. List order is z-order: paint goes first to last, so later elements draw on top, and hit
 * tests keep the last match. OnMouseMove stores the hovered element across calls, so leave and
 * hover fire only on changes, and it updates the owner's cursor and tooltip. Removing an element
 * and adding it back moves it to the top.
 */
using System.Windows.Forms;
using System.Drawing;


namespace	Zenmevio.Client.Pc
{
	public class ElementsManager
	{
		public void RearrangeElement(Element e)
		{
			if( e != null )
			{
				// If the list holds A, B, C, rearranging A gives B, C, A, so A paints last and
				// wins hit tests.
				this.Controls.Remove ( e );
				this.Controls.Add ( e );
			}
		}
		
		/// <summary>
		/// OnMouseDown moves this element to the top once the event has been dispatched, then
		/// clears it.
		/// </summary>
		public Element _rearrange_element = null;
		
		public ElementsManager( EForm form )
		{
			this._controls = new ElementControls();
			this._owner = form;
		}

		private ElementControls _controls;
		public ElementControls Controls
		{
			get
			{
				return _controls;
			}
		}

		public void StyleDispose()
		{
			foreach (Element e in this._controls)
			{
				e._style.Dispose();
			}
		}

		public void Dispose()
		{
			foreach( Element e in this._controls )
			{
				e._style.Dispose();
				e.Dispose ();
			}
		}

		public void OnPaint( System.Windows.Forms.PaintEventArgs e )
		{
			foreach(Element control in this._controls )
			{
				if( control.Visible )
					control.OnPaint (e);
			}
		}

		private EForm _owner;
		private Element _last_mouseon_element = null;

		public void OnMouseMove( MouseEventArgs e )
		{

			Element hitted = null;
			Element last_mouseon_element = null;
			// If elements overlap, the later one wins, and the element hovered before is marked
			// for leave once the pointer is off it.
			foreach ( Element ees in this.Controls)
			{
				if( ees.Visible && ees.HandleMouse == true )
				{
					if (PointInRect(new Point(e.X, e.Y), ees.Rectangle))
					{
						hitted = ees;
					}
					else
					{
						if( this._last_mouseon_element == ees )
							last_mouseon_element = ees;
					}
				}
			}

			if( hitted != null )
			{
				// This covers moving from one hovered element onto another that overlaps it: the
				// old one was still hit, so the loop did not mark it, and it is marked here.
				if( this._last_mouseon_element != hitted && last_mouseon_element == null )
					last_mouseon_element = _last_mouseon_element;
			}
			
			
			if (last_mouseon_element != null )
			{
				last_mouseon_element.OnMouseLeave ( e );
				this._owner.Cursor = Cursors.Default;
				this._owner.toolTip.Active = false;
			}
			
				
			// Hover fires only when the element under the pointer changes, not on every move.
			if ( hitted !=null && this._last_mouseon_element != hitted )
			{
				hitted.OnMouseHover ( e );
				ElementButton btn = hitted as ElementButton;
				if( btn != null && btn.Style.Cursor != null )
					this._owner.Cursor = btn.Style.Cursor;

				if( btn != null )
				{
					this._owner.toolTip.Active = true;
					this._owner.toolTip.SetToolTip ( this._owner, btn._tooltip );
				}
			}


			// This stores null when no element is hit, so the next hit raises hover again.
			this._last_mouseon_element = hitted;
		}


	
		public void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
		{
			Element hitted=null;
			foreach ( Element ees in this._controls )
			{
				// The else belongs to the inner if, so only visible elements that take mouse input
				// and lie outside the point get OnMouseUp.
				if( ees.Visible && ees.HandleMouse== true )
				if (PointInRect(new Point(e.X, e.Y), ees.Rectangle))
				{
					hitted = ees;
				}
				else
					ees.OnMouseUp ( e );
			}
			
			if( hitted != null )
			{
				hitted.OnMouseDown ( e );
			}


			if( _rearrange_element != null )
			{
				this.Controls.Remove ( _rearrange_element );
				this.Controls.Add ( _rearrange_element );
				_rearrange_element = null;
			}

		}

		public void OnMouseUp( MouseEventArgs e )
		{
			foreach( Element ees in this._controls )
			{
				if( ees.HandleMouse == true && ees.Visible )
				{
					ees.OnMouseUp( e );
				}
			}
		}

		public void OnMouseClick( MouseEventArgs e )
		{
			foreach( Element ees in this._controls )
			{
				if( !ees.Visible || !ees.HandleMouse )
					continue;

				if (!PointInRect(new Point(e.X, e.Y), ees.Rectangle))
					continue;
				
			}
		}
		
		public void OnSizeChanged( int w, int h )
		{
			foreach( Element control in this._controls )
			{
				control.OnSizeChanged ( w, h );
			}
		}
		
		
		public bool MouseOnElement( Point pt )
		{
			foreach( Element ees in this._controls )
			{
				// This is true as soon as any visible element that takes mouse input contains the
				// point.
				if( ees.Visible && ees.HandleMouse )
				if (PointInRect(pt, ees.Rectangle))
				{
					return true;
				}
			}
			return false;
		}

		public static bool PointInRect( Point pt, Rectangle rect )
		{
			// Right and Bottom are included: for X=10 and Width=5, Right is 15, and a point at
			// X=15 counts as inside.
			if( pt.X >= rect.Left &&
				pt.X <= rect.Right &&
				pt.Y >= rect.Top &&
				pt.Y <= rect.Bottom 
				)
			

				return true;
			return false;
		}
	}
}
