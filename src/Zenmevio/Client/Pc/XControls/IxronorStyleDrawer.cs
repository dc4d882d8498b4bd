using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.XControls
{
	/// <summary>
	/// A Drawer to Draw tabs like IXRONOR do
	/// </summary>
	public class IxronorStyleDrawer : IXTabDrawer
	{
		/// <summary>
		/// Draw Border of tabs among the client area of tab control
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="xTab">The tab control which need this style</param>
		public void DrawBorder(Graphics g,XTabControl xTab)
		{
			Rectangle r = xTab.XTabPageRectangle;
			int l = r.X;
			int t = r.Y;
			int w = r.Width;
			int h =r.Height;
			int borderWidth = xTab.BorderWidth;
			using(SolidBrush borderBrush = new SolidBrush(xTab.SelectedTabBackColor))
			using(Pen borderPen = new Pen(borderBrush,float.Parse(xTab.BorderWidth.ToString())))
			{
				// The brush is created with the selected tab color but is switched to white before
				// its only use, so the page area is always filled white.
				borderBrush.Color = Color.White;
				g.FillRectangle(borderBrush,r);
				borderPen.Color = xTab.BorderColor;
				// DrawLines does not close the figure, so these four points give only the top,
				// right and bottom edges. The left edge stays open toward the tabs.
				Point[] points = new Point[4]{
					new Point(l,t),
					new Point(l+w,t),
					new Point(l+w,t+h),
					new Point(l,t+h),
				};
				g.DrawLines(borderPen,points);
			}

		}

		/// <summary>
		/// Draw the tabs
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="xTab">The tab control which need this style</param>
		public void DrawTabs(Graphics g,XTabControl xTab)
		{
			using(SolidBrush borderBrush = new SolidBrush(xTab.BorderColor),
				  hoverBrush = new SolidBrush(xTab.HoverTabBackColor),
				  selBrush = new SolidBrush(xTab.SelectedTabBackColor))
			using(Pen borderPen = new Pen(borderBrush,float.Parse(xTab.BorderWidth.ToString())))
			{
				int count,imgWidth,imgHeight,l,t,clientRight,clientBottom,
					lastTabT,lastTabB,hoverIndex,selIndex,curOff,borderWidth;

				count = xTab.TabCount;
				XTabPage pg = null;
				Image img = null;

				//Get the client rectangle of the tab control
				Rectangle clientRect = xTab.ClientRectangle;

				l = clientRect.X;
				t = clientRect.Y;
				clientRight = clientRect.Right;
				clientBottom = clientRect.Bottom;
				int tw = xTab.TabWidth;
				int th = xTab.TabHeight;
				borderWidth = xTab.BorderWidth;
				selIndex = xTab.SelectedIndex;
				hoverIndex = xTab.HoverIndex;
				curOff = xTab.CurrentOffSet;
				int x = 0;
				int y = 0;
				lastTabT =0;
				// lastTabB counts visible slots below the first tab. It rises only for pages that
				// are not hidden, so hidden pages leave no gaps.
				lastTabB=1;
				imgWidth = imgHeight = 0;
				Rectangle scrollA= Rectangle.Empty;
				Rectangle scrollB=Rectangle.Empty;

				bool drawScrollButton = false;
				//Get first tabpage in control
				pg = xTab.TabPages[0];
				if(pg == null)
					return;
				//Set first tab rectangle
				pg.TabRectangle = new Rectangle(clientRect.X,clientRect.Y,tw,th);

				pg.Hided = false;
				for(int i=1;i<count;i++)
				{
					pg = xTab.TabPages[i];
					if(pg == null)
						break;
					if(pg.Hided)
					{
						drawScrollButton = true;
						pg.TabRectangle = Rectangle.Empty;
						continue;
					}
					// With clientRect.Y=0, th=30, curOff=0 and clientBottom=100, tab 1 gets y=30
					// and tab 2 gets y=60. Tab 3 gets y=90, and its bottom at 120 passes 100, so
					// it gets an empty rectangle and scroll buttons are requested.
					y = clientRect.Y + lastTabB*th+curOff;
					lastTabT = y +th;
					//Calulate the tab rectangle
					if(lastTabT <= clientBottom)
						pg.TabRectangle = new Rectangle(clientRect.X,y,tw,th);
					else
					{
						//If bottom of the tab reach the bottom of the client rectangle
						drawScrollButton = true;
						pg.TabRectangle = Rectangle.Empty;
					}

					lastTabB++;
				}
				//If space is not enough draw a scrolling button
				if((drawScrollButton || xTab.Animating))
					CalcScrollRectangle(xTab,out scrollA,out scrollB);


				// An empty scrollA means there is no scroll image or no Left layout, so no tabs
				// are clipped and no buttons are drawn.
				if(scrollA != Rectangle.Empty)
				{
					for(int i=1;i<count;i++)
					{
						pg = xTab.TabPages[i];
						if(pg == null)
							break;
						if(pg.Hided)
							continue;
						clientRect = pg.TabRectangle;
						// A tab is kept only if its bottom lies above the top of the scroll
						// buttons. Any tab touching or overlapping them gets an empty rectangle.
						if(clientRect == Rectangle.Empty ||
							clientRect.Y +th < scrollA.Y)
							continue;
						//If the tab reaches the scroll buttons
						pg.TabRectangle = Rectangle.Empty;
					}
				}

				#region Draw TabPage background color
				for(int i=1;i<count;i++)
				{
					pg = xTab.TabPages[i];
					if(pg == null)
						break;
					if(pg.Hided)
						continue;
					if(pg.TabRectangle == Rectangle.Empty)
						continue;
					clientRect = pg.TabRectangle;
					if(i==hoverIndex)
					{
						g.FillRectangle(hoverBrush,clientRect);
					}
					// The selected fill is painted after the hover fill, so a tab that is both
					// hovered and selected shows the selected color.
					if(i==selIndex)
					{
						g.FillRectangle(selBrush,clientRect);
					}
				}
				#endregion
				//Draw TabPage Navigator Image
				for(int i=1;i<count;i++)
				{
					pg = xTab.TabPages[i];
					if(pg == null)
						continue;
					if(pg.TabRectangle == Rectangle.Empty)
						continue;
					img = xTab.GetTabImage(pg);
					if(img != null)
					{
						imgWidth = img.Width;
						imgHeight = img.Height;
						clientRect = pg.TabRectangle;
						// Centers the image in the cell. For example, tw=80 and a 32-pixel-wide
						// image give an offset of 24.
						x = clientRect.X+ (tw-imgWidth)/2;
						y = clientRect.Y + (th-imgHeight)/2;
						g.DrawImage(img,x,y);					
					}
				}
				//Draw Top Split
				for(int i=1;i<count;i++)
				{
					pg = xTab.TabPages[i];
					if(pg == null)
						continue;
					if(pg.TabRectangle == Rectangle.Empty)
						continue;
					clientRect = pg.TabRectangle;
					// Draws a separator along the bottom edge of each visible tab.
					g.DrawLine(borderPen,clientRect.X,clientRect.Y+th,clientRect.X+tw,clientRect.Y+th);
				}
				//Draw First Tab
				pg = xTab.TabPages[0];
				if(pg != null)
				{
					clientRect = pg.TabRectangle;
					if(hoverIndex == 0 )
					{
						g.FillRectangle(hoverBrush,clientRect);
					}
					if(selIndex==0)
					{
						g.FillRectangle(selBrush,clientRect);
					}
					//Draw Image
					img = xTab.GetTabImage(pg);
					if(img != null)
					{
						imgWidth = img.Width;
						imgHeight = img.Height;
						x = clientRect.X+ (tw-imgWidth)/2;
						y = clientRect.Y + (th-imgHeight)/2;
						g.DrawImage(img,x,y,imgWidth,imgHeight);
					}
					//Draw Top Split
					g.DrawLine(borderPen,clientRect.X,clientRect.Y+th,clientRect.X+tw,clientRect.Y+th);

				}
				
				//Draw Selected Tab dependup border
				pg = xTab.TabPages[selIndex];
				if(pg != null)
				{
					clientRect = pg.TabRectangle;
					if(clientRect != Rectangle.Empty)
					{
						x = clientRect.X;
						y = clientRect.Y;
						Point[] pxy = new Point[3] { 
													   new Point(x,y+th),
													   new Point(x,y),
													   new Point(x+tw,y)
												   };
						g.DrawLines(borderPen,pxy);
					}
				}
				//Draw RightSplit
				pg = xTab.TabPages[selIndex];
				if(pg != null)
				{
					clientRect = pg.TabRectangle;
					if(!pg.Hided && clientRect != Rectangle.Empty)
					{
						x = clientRect.X;
						y = clientRect.Y;
						// Draws the vertical divider at the right of the strip in two parts, above
						// and below the selected tab. This leaves a gap beside that tab. If the
						// selected tab is hidden or clipped, a full-length divider is drawn
						// instead.
						g.DrawLine(borderPen,l+tw-borderWidth,t,x +tw-borderWidth,y);
						g.DrawLine(borderPen,clientRect.X+tw-borderWidth,y+th,l +tw-borderWidth,t+clientBottom);		
					}
					else
						g.DrawLine(borderPen,l+tw-borderWidth,t,l +tw-borderWidth,t+clientBottom);		
				}

				//Draw Scroll Button 
				if(scrollA != Rectangle.Empty)
					DrawScrollButton(g,xTab);

			}
		}

		/// <summary>
		/// Computes the scroll button rectangles without drawing them. DrawTabs uses the result
		/// only to decide whether to clip tabs and draw buttons. Only Left alignment produces
		/// non-empty rectangles.
		/// </summary>
		private void CalcScrollRectangle(XTabControl control,out Rectangle rectA,out Rectangle rectB)
		{
			/*just calc rectangle, if need to draw button, draw in another function.*/

			Image btnImage = null;
			int imgWidth=0,imgHeight=0;
			int x,y;

			int tw = control.TabWidth;
			int th = control.TabHeight;
			int borderWidth= control.BorderWidth;
			Rectangle clientRect = control.ClientRectangle;
			int clientWidth,clientHeight;
			clientWidth = clientRect.Width;
			clientHeight = clientRect.Height;
			int count = control.TabCount;

			//default scroll button rectangle
			rectA = Rectangle.Empty;
			rectB = Rectangle.Empty;
			if(control.ScrollImageButton == null)
				return;
			
			switch(control.Alignment)
			{
				case TabAlignment.Left:
					// The image is cloned before RotateFlip so the control's own image is not
					// rotated on every paint. The clone is disposed at the end.
					btnImage = (Image)control.ScrollImageButton.Clone();
					// Rotate90FlipX swaps width and height. For example, a 40x20 image becomes
					// 20x40.
					btnImage.RotateFlip(RotateFlipType.Rotate90FlipX);
					imgWidth = btnImage.Width;
					imgHeight = btnImage.Height;
					// With tw=80 and a rotated 20x40 image, x is 30 and the button sits flush with
					// the client bottom. rectA is its upper 20 pixels and rectB is its lower 20
					// pixels.
					x = (tw-imgWidth)/2;
					y = clientRect.Y+clientHeight-imgHeight;

					rectA = new Rectangle(x,y,imgWidth,imgHeight/2);
					rectB = new Rectangle(x,y+imgHeight/2,imgWidth,imgHeight/2);
					break;
				case TabAlignment.Right:
					btnImage = (Image)control.ScrollImageButton.Clone();
					btnImage.RotateFlip(RotateFlipType.Rotate90FlipX);
					imgWidth = btnImage.Width;
					imgHeight = btnImage.Height;
					break;
				case TabAlignment.Top:
				case TabAlignment.Bottom:
				default:
					break;
			}
			if(btnImage != null)
				btnImage.Dispose();
		}
		/// <summary>
		/// Draw the scroll buttons which used to scroll up or scroll down
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="xTab">The tabcontrol object which need some drawing</param>
		public void DrawScrollButton(Graphics g,XTabControl xTab)
		{
			// With no scroll image, both stored rectangles are cleared so the control sees no
			// button areas.
			if(xTab.ScrollImageButton == null)
			{
				xTab.ScrollRectA = Rectangle.Empty;
				xTab.ScrollRectB = Rectangle.Empty;
				return;
			}
			Image btnImage = null;
			int imgWidth=0,imgHeight=0;
			int x=0,y=0;

			int tw = xTab.TabWidth;
			int th = xTab.TabHeight;
			int borderWidth= xTab.BorderWidth;
			Rectangle clientRect = xTab.ClientRectangle;
			int clientWidth,clientHeight;
			clientWidth = clientRect.Width;
			clientHeight = clientRect.Height;


			switch(xTab.Alignment)
			{
				case TabAlignment.Left:
					btnImage = (Image)xTab.ScrollImageButton.Clone();
					btnImage.RotateFlip(RotateFlipType.Rotate90FlipX);
					imgWidth = btnImage.Width;
					imgHeight = btnImage.Height;
					x = (tw-imgWidth)/2;
					y = clientRect.Y+clientHeight-imgHeight;

					xTab.ScrollRectA = new Rectangle(x,y,imgWidth,imgHeight/2);
					xTab.ScrollRectB = new Rectangle(x,y+imgHeight/2,imgWidth,imgHeight/2);

					break;
				case TabAlignment.Right:
					btnImage = (Image)xTab.ScrollImageButton.Clone();
					btnImage.RotateFlip(RotateFlipType.Rotate90FlipX);
					imgWidth = btnImage.Width;
					imgHeight = btnImage.Height;
					break;
				case TabAlignment.Top:
				case TabAlignment.Bottom:
				default:
					break;
			}
			g.DrawImage(btnImage,x,y,imgWidth,imgHeight);
			btnImage.Dispose();

			// The hover outline for the upper half starts at the button's top-left corner and is
			// shrunk by the border width.
			if(xTab.MouseInRectA)
			{
				using(SolidBrush brush = new SolidBrush(xTab.BorderColor))
				using(Pen p = new Pen(brush))
				{
					g.DrawRectangle(p,x,y,xTab.ScrollRectA.Width-borderWidth,xTab.ScrollRectB.Height-borderWidth);
				}
			}
			if(xTab.MouseInRectB)
			{
				using(SolidBrush brush = new SolidBrush(xTab.BorderColor))
				using(Pen p = new Pen(brush))
				{
					// The lower-half outline starts at ScrollRectB.Y and is reduced in height by
					// twice the border width.
					g.DrawRectangle(p,x,xTab.ScrollRectB.Y,xTab.ScrollRectB.Width-borderWidth,xTab.ScrollRectB.Height-borderWidth*2);
				}
			}
			
		}
	}
}
