/*
 * Draws a rubber-band selection rectangle on a WinForms control. The rectangle has eight resize
 * handles, can be dragged as a whole, switches the cursor as the mouse moves and shows a floating
 * tip label. RectTracker attaches to the owner control's mouse and paint events and moves through
 * the SelectStatus states Empty, Selecting and Selected. While a left-button drag is in progress,
 * OnMouseMove draws the old and new areas into an off-screen bitmap and hands it to
 * dlgtDrawImageToForm. Once the selection is Selected, DoPaint draws it directly. The x, y, width
 * and height fields and the handleRects array are the state every method reads and writes.
 */
namespace Zenmevio.Client.Pc.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Drawing.Drawing2D;
    using System.Diagnostics;

    /// <summary>
    /// A .NET class that implements a tracker rectangle like the one used in 
    /// the Visual Basic OLE container control.
    /// </summary>
    public class RectTracker: IDisposable
    {
        /// <summary>
        /// Values 0 to 7 double as indexes into handleRects, and HitTest casts the index it finds
        /// back to this enum. Keep the numbering in step with RefreshHandleRects. hitMiddle means
        /// inside the rectangle but on no handle.
        /// </summary>
        public enum TrackerHit
        {
            hitNothing = -1,
	        hitTopLeft = 0,
	        hitTopRight=1,
	        hitBottomRight=2,
	        hitBottomLeft=3,
	        hitTop=4,
	        hitRight=5,
	        hitBottom=6,
	        hitLeft=7,
            hitMiddle=8
        };

        /// <summary>
        /// Forces the owner to repaint its invalid region at once instead of waiting for a queued
        /// WM_PAINT.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool UpdateWindow(IntPtr hwnd);

        /// <summary>
        /// Static, so the value is shared by every tracker. It shifts each 6x6 handle square left
        /// by 3 so the square straddles its corner or midpoint, and it also sets how far
        /// InvalidatedRect extends past the selection.
        /// </summary>
        private static int handleOffsetX = 3;//x handle direction offset from the control given coordinate position 

        private static int handleOffsetY = 3;//y handle direction offset from the control given coordinate position

        /// <summary>
        /// Changing this affects all instances and moves handles, hit areas and repaint areas
        /// together. With handleSize fixed at 6, any value other than 3 leaves the handles
        /// off-centre.
        /// </summary>
        public static int HandleOffsetX
        {
            get { return RectTracker.handleOffsetX; }
            set { RectTracker.handleOffsetX = value; }
        }

        public static int HandleOffsetY
        {
            get { return RectTracker.handleOffsetY; }
            set { RectTracker.handleOffsetY = value; }
        }

        /// <summary>
        /// Fixed size of every handle square built in RefreshHandleRects.
        /// </summary>
        private static Size handleSize = new Size(6,6);

        /// <summary>
        /// Eight handle squares indexed by TrackerHit. They usually hold control coordinates, but
        /// DirectPaintTracker temporarily fills them with bitmap-relative ones.
        /// </summary>
        private Rectangle[] handleRects = new Rectangle[8];

        /// <summary>
        /// Records what the mouse grabbed at the last left-button press. It stays hitNothing while
        /// a brand-new selection is being drawn, and OnMouseMove switches on it.
        /// </summary>
        TrackerHit draggedHandle = TrackerHit.hitNothing;

        //the tracker rectangle's handle color is hard coded to a sure value now!
        System.Drawing.Pen handlePen = new Pen(Color.Black,1);

        

        /// <summary>
        /// get the true selected rectangle range
        /// </summary>
        public Rectangle TrueRect
        {
            // Width and height can be negative during a drag because the anchor stays at x, y.
            // Callers that need a positive size run the result through NormalizeRect.
            get { return new Rectangle(this.x,this.y,this.width,this.height); }
            // Stores the value as given, without normalizing it.
            set { this.SetBounds(value.X,value.Y,value.Width,value.Height); }
        }

        /// <summary>
        /// handles' color
        /// </summary>
        public Pen HandlePen
        {
            get { return this.handlePen; }
            set { this.handlePen = value; }
        }

        /// <summary>
        /// the brush to fill the handle rectangles
        /// </summary>
        public Brush FilledHandleBrush
        {
            get { return this.filledHandleBrush; }
            set { this.filledHandleBrush = value; }
        }

        /// <summary>
        /// the tracker rectangle's pen
        /// </summary>
        public Pen TrackerPen
        {
            get { return this.trackerPen; }
            set { this.trackerPen = value; }
        }

        /// <summary>
        /// Both tip texts are assigned in the constructor. Only the empty-selection text is
        /// displayed, by OnMouseMove.
        /// </summary>
        string EmptySelectionTipText = string.Empty;
        string SelectionTipText = string.Empty;
        /// <summary>
        /// Overwritten in ShowTip with the label's auto-sized size once the text is set.
        /// </summary>
        Size tipSize = new Size(200,30);

        /// <summary>
        /// Default 1-pixel black outline. A non-null pen passed to the constructor replaces it.
        /// </summary>
        Pen trackerPen = new Pen(Color.Black, 1);

        /// <summary>
        /// Has no default, so it stays null unless it is passed in or set through
        /// FilledHandleBrush.
        /// </summary>
        Brush filledHandleBrush;

        /// <summary>
        /// The control this tracker draws on and listens to. The constructor rejects null.
        /// </summary>
        Control owner;

        /// <summary>
        /// is the tracker rectangle fille the handle rectangle
        /// </summary>
        bool bFillHandle;

        /// <summary>
        /// the cursor before rectTracker's OnMouseMove method called 
        /// </summary>
        Cursor originalCursor;

        /// <summary>
        /// Child label of the owner, so its Location is in the owner's client coordinates.
        /// </summary>
        Label trackerTip;

        /// <summary>
        /// Top-left anchor and signed size of the selection. During a drag these are the raw
        /// values; OnMouseUp normalizes them.
        /// </summary>
        int x;
        int y;
        int width;
        int height;

        /// <summary>
        /// the extra offset of the mouseDown position to the selected rectangle 
        /// </summary>
        Size offsetSize = new Size(0,0);

        /// <summary>
        /// a member to save the display buffer image to optimize the efficiency of the program`s
        /// </summary>
        Bitmap bufferImage;

        /// <summary>
        /// the rectangle tracker status
        /// </summary>
        SelectStatus selectStatus;

        /// <summary>
        /// The area that must be repainted to cover the selection together with its handles. For a
        /// selection of 10,20,100,50 it is inflated by 3 on each side to 7,17,106,56, then grown by
        /// 1 to 7,17,107,57. An empty selection still yields a 7x7 square at -3,-3, so this is
        /// never Rectangle.Empty.
        /// </summary>
        public System.Drawing.Rectangle InvalidatedRect
        {
            get
            {
                // Normalizing first keeps Inflate working on a positive size while the user drags
                // up or left.
                Rectangle rect = TrueRect;
                NormalizeRect(ref rect);
                //to make the valid area is the largest rect area 
                Rectangle inflatedRect = Rectangle.Inflate(rect, handleOffsetX,handleOffsetY);
                //due to the round value to cause the original rect is smaller than expected ! so we add a 1 value to each side`s size
                inflatedRect.Width += 1;
                // Handle outlines reach Right+3 inclusive. In the example that is 113, and the
                // extra pixel makes the exclusive right edge 114 so it covers that column.
                inflatedRect.Height += 1;

                return inflatedRect;
            }
        }

        /// <summary>
        /// get selectStatus value
        /// </summary>
        public SelectStatus SelectStatus
        {
            get{return this.selectStatus;}
        }


        /// <summary>
        /// Called by OnPaint with the normalized selection in control coordinates, before the
        /// outline and handles are drawn over it.
        /// </summary>
        public delegate void DlgtDrawOriginalImage(Rectangle originalRect, System.Drawing.Graphics g);
        public DlgtDrawOriginalImage dlgtDrawOriginalImage;

        /// <summary>
        /// Called first for each drag buffer. It receives the area in control coordinates and a
        /// Graphics whose origin is that area's top-left corner.
        /// </summary>
        public delegate void DlgtDrawBlendedBufferImage(Rectangle bufferRect, System.Drawing.Graphics g);
        public DlgtDrawBlendedBufferImage dlgtDrawBlendedBufferImage;

        /// <summary>
        /// Called with the normalized selection in control coordinates and offsetPoint, the
        /// selection's top-left corner inside the buffer bitmap.
        /// </summary>
        public delegate void DlgtDrawOriginalBufferImage(Rectangle bufferRect, Point offsetPoint, System.Drawing.Graphics g);
        public DlgtDrawOriginalBufferImage dlgtDrawOriginalBufferImage;

        /// <summary>
        /// Receives the finished buffer and the control area it covers. The bitmap is disposed as
        /// soon as the call returns, so the receiver must draw or copy it during the call.
        /// </summary>
        public delegate void DlgtDrawImageToForm(Rectangle originalRect, System.Drawing.Image img);
        public DlgtDrawImageToForm dlgtDrawImageToForm;

        /// <summary>
        /// Chains to the full constructor with default pens, no handle fill and no brush.
        /// </summary>
        public RectTracker(Control _owner):this(_owner,null,null,false,null)
        {
        }

        public RectTracker(Control _owner,Pen _trackerPen):this(_owner,_trackerPen,null,false,null)
        {            
        }

        public RectTracker(Control _owner,Pen _trackerPen,Pen _handlePen):this(_owner,_trackerPen,_handlePen,false,null)
        {            
        }

        /// <param name="_owner">define the tracker rectangle is belonging to which control</param>
        /// <param name="_trackerPen">define the tracker rectangle`s pen color</param>
        /// <param name="_handlePen">define the tracker rectangle`s handle pen color</param>
        /// <param name="_bFillHandle"> flag to indicate to fill the handle brush or not</param>
        /// <param name="_filledHandleBrush">the brush to fill the handle rectangle</param>
        public RectTracker(Control _owner, Pen _trackerPen, Pen _handlePen, bool _bFillHandle, Brush _filledHandleBrush)
        {
            // Every handler and SetCursor dereference owner, so a null owner is refused here.
            if(_owner == null)
            {
                throw new ArgumentNullException("RectTracker");
            }

            owner = _owner;

            // Captured before SetCursor changes it, so OnMouseLeave can restore the cursor the
            // owner had.
            originalCursor = owner.Cursor;

            // Auto-sized so ShowTip can read the real text size back from the label's Size after
            // the text is set.
            trackerTip = new Label();
            trackerTip.AutoSize = true;
            trackerTip.BackColor = SystemColors.Info;
            trackerTip.Text = string.Empty;
            trackerTip.BorderStyle = BorderStyle.FixedSingle;
            trackerTip.TextAlign = ContentAlignment.MiddleLeft;
            trackerTip.UseCompatibleTextRendering = true;
            // Starts hidden. ShowTip makes it visible, and a left press or the mouse leaving hides
            // it again.
            trackerTip.Visible = false;
            owner.Controls.Add(trackerTip);

            // Both strings are UI text. The first is shown while nothing is selected.
            this.EmptySelectionTipText = "1、按住鼠标左键，选取截屏区域\r\n2、按ESC键或鼠标右键退出截屏功能";
            this.SelectionTipText = "拖动节点可调整选择区域\r\n双击鼠标左键，确认发送截屏区域\r\n按ESC键或鼠标右键取消选择区域";

            //call the initialize method
            InitilizeTracker();

            // Attaching these handlers ties the tracker's whole life cycle to the owner's events.
            owner.Paint += new PaintEventHandler(DoPaint);
            owner.MouseMove += new MouseEventHandler(DoMouseMove);
            owner.MouseDown += new MouseEventHandler(DoMouseDown);
            owner.MouseUp += new MouseEventHandler(DoMouseUp);
            owner.MouseLeave += new EventHandler(DoMouseLeave);

            //check the optional value`s validity 
            if (_trackerPen != null)
            {
                // Replaces the field-initialized default pen, which is then never disposed by this
                // class.
                this.TrackerPen = _trackerPen;
            }

            //define the handle`s pen is the same as the tracker rectangle`s pen color
            if (_handlePen != null)
            {
                this.HandlePen = _handlePen;
            }

            if (_filledHandleBrush != null)
            {
                this.FilledHandleBrush = _filledHandleBrush;
            }

            // When true, OnPaint and DirectPaintTracker fill the handles with FilledHandleBrush
            // after drawing their outlines.
            this.bFillHandle = _bFillHandle;
        }


        /// <summary>
        /// initilize all the members 
        /// </summary>
        public void InitilizeTracker()
        {
            // Resets to a fresh Empty state. OnMouseUp also calls this when a drag produces a
            // rectangle of area 1 or less.
            this.selectStatus = SelectStatus.Empty;
            this.TrueRect = Rectangle.Empty;
            // An empty rectangle makes every handle Rectangle.Empty, so HitTest can no longer
            // match a stale handle.
            RefreshHandleRects(this.TrueRect);
            offsetSize = new Size(0,0);
            draggedHandle = TrackerHit.hitNothing;
            // hitNothing selects the cross cursor.
            SetCursor(draggedHandle);
        }

        /// <summary>
        /// dispose all the members creat from this class
        /// </summary>
        public virtual void Dispose()
        {
            // Disposes every pen, brush and bitmap held in the fields, including those supplied by
            // the caller. Objects passed in are therefore owned by the tracker from then on.
            if (this.filledHandleBrush != null)
            {
                this.filledHandleBrush.Dispose();
            }
            if (this.handlePen != null)
            {
                this.handlePen.Dispose();
            }
            if (this.trackerPen != null)
            {
                this.trackerPen.Dispose();
            }
            if (this.bufferImage != null)
            {
                this.bufferImage.Dispose();
            }
        }

        /// <summary>
        /// normalize the rectangle
        /// </summary>
        public static void NormalizeRect(ref int x,ref int y,ref int width,ref int height)
        {
            // Overload for loose integers, used by OnMouseUp to normalize the fields in place.
            Rectangle rect = new Rectangle(x,y,width,height);
            NormalizeRect(ref rect);
            x = rect.X;
            y = rect.Y;
            width = rect.Width;
            height = rect.Height;
        }

        /// <summary>
        /// normalize the rectangle
        /// </summary>
        public static void NormalizeRect(ref Rectangle rect)
        {
            // The copy keeps the original Right and Bottom while rect is being modified. For
            // example, X=100 with Width=-40 becomes X=60 with Width=40.
            Rectangle tmpRect = rect;
            
            // A zero width or height is left as it is.
            if (rect.Width < 0)
            {
                rect.X = tmpRect.Right;
                rect.Width = -tmpRect.Width;
            }

            // Handled independently of the width, so only one axis may be flipped.
            if (rect.Height < 0)
            {
                rect.Y = tmpRect.Bottom;
                rect.Height = -tmpRect.Height;
            }
        }


        /// <summary>
        /// implement a reshape method to set the tracker rectangle
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetBounds(int x,int y,int width,int height)
        {
            // Writes the fields only. It does not repaint, normalize or move the handles.
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// determine the Tracker rectangle`s side`s size are at last 2 pixels
        /// </summary>
        public bool SelectionIsEmpty()
        {            
            // Treats area 1 or less as empty. A 1x1 or 100x0 selection counts as empty, while 2x1
            // does not.
            if(System.Math.Abs(width) * System.Math.Abs(height) <= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// refresh the control to be invalid and need to re-paint the invalid area 
        /// </summary>
        public void Invalidate()
        {
            // Because InvalidatedRect is never Rectangle.Empty, this always reaches
            // owner.Invalidate.
            this.Invalidate(InvalidatedRect);
        }

        /// <summary>
        /// refresh the control to be invalid and need to re-paint the invalid area 
        /// </summary>
        /// <param name="rect">the invalid area in the control</param>
        public void Invalidate(Rectangle rect)
        {
            // Skips a Rectangle.Empty area, which would otherwise mean nothing to redraw.
            if(owner != null && Rectangle.Empty != rect)
            {
                owner.Invalidate(rect);     
            }
        }

        private void DoPaint(object sender, PaintEventArgs e)
        {
            // Only a finished selection is drawn in Paint. While Selecting, drawing is done from
            // OnMouseMove through the delegates.
            if(SelectStatus.Selected!=this.SelectStatus)
            {
                return;
            }

            // Exceptions are written to Trace instead of escaping into the control's paint
            // handling.
            try
            {
                //determine if the invalid rect intesect the e.ClipRectangle area                
                if(e.ClipRectangle.IntersectsWith(this.InvalidatedRect))
                {
                    // Background first, so the selection outline and handles are drawn on top.
                    OnPaintBackground(e);
                    OnPaint(e);
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Draws in control coordinates. Empty selections are skipped, so a press without a drag
        /// draws nothing.
        /// </summary>
        protected virtual void OnPaint(PaintEventArgs e)
        {
            if(!SelectionIsEmpty())
            {
                Graphics g = e.Graphics;
                Rectangle rect = TrueRect;
                // Drawing uses the normalized copy, while the fields keep their raw sign.
                NormalizeRect(ref rect);
                if(this.dlgtDrawOriginalImage != null)
                {
                    dlgtDrawOriginalImage.Invoke(rect,g);
                }
                g.DrawRectangle(TrackerPen,rect);

                // Recomputes the handles from the field rectangle. This restores control
                // coordinates after DirectPaintTracker has put bitmap-relative ones in the array.
                RefreshHandleRects(this.TrueRect);

                g.DrawRectangles(handlePen,handleRects);
                // The fill comes after the outlines, so it is drawn over the handle squares'
                // interiors.
                if(bFillHandle)
                {
                    g.FillRectangles(FilledHandleBrush,handleRects);
                }
            }
        }


        protected virtual void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Draws the tracker into a drag buffer with its top-left corner at offsetPoint, using the
        /// absolute size of the current selection.
        /// </summary>
        private void DirectPaintTracker(System.Drawing.Point offsetPoint,System.Drawing.Graphics g)
        {
            if(!SelectionIsEmpty())
            {
                Rectangle rect = new System.Drawing.Rectangle(offsetPoint, new Size(Math.Abs(this.TrueRect.Width), Math.Abs(this.TrueRect.Height)));
                g.DrawRectangle(TrackerPen,rect);
                
                // Leaves handleRects in bitmap coordinates until OnMouseUp or OnPaint recomputes
                // them from TrueRect.
                RefreshHandleRects(rect);

                g.DrawRectangles(handlePen,handleRects);
                if(bFillHandle)
                {
                    g.FillRectangles(FilledHandleBrush,handleRects);
                }
            }
        }

        private void DoMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        /// <summary>
        /// Only the left button starts or resumes tracking.
        /// </summary>
        protected virtual void OnMouseDown(MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                // UpdateWindow makes the owner repaint the area the hidden tip covered before any
                // buffer is drawn from the screen.
                this.trackerTip.Hide();
                //after the trackerTip hide ,refresh the local graphics to paint previous image instead of the tipText
                UpdateWindow(owner.Handle);

                

                // From Empty, the press point becomes the fixed anchor of a new rectangle with
                // zero size.
                if(SelectStatus.Empty == this.selectStatus)
                {
                    this.selectStatus = SelectStatus.Selecting;
                    SetBounds(e.X, e.Y, 0, 0);
                }
                else if(SelectStatus.Selected == this.selectStatus)
                {
                    // In Selected state only a press on a handle or inside the rectangle re-enters
                    // Selecting. A press elsewhere leaves the state Selected with draggedHandle
                    // set to hitNothing.
                    this.draggedHandle = HitTest(new Point(e.X,e.Y));
                    if(TrackerHit.hitNothing != this.draggedHandle)
                    {
                        this.selectStatus = SelectStatus.Selecting;
                        // The grab point relative to the top-left corner, which hitMiddle uses to
                        // move the box without jumping. Pressing at 60,70 on a box at 10,20 stores
                        // 50,50.
                        offsetSize = new Size(e.X - this.x,e.Y - this.y);
                    }
                }
            }
        }

        private void DoMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        /// <summary>
        /// the mouse move event to be called 
        /// </summary>
        protected virtual void OnMouseMove(MouseEventArgs e)
        {
            // Left-button moves only change the rectangle while Selecting. Moves with no button
            // update the cursor and the tip.
            if(e.Button == MouseButtons.Left)
            {
                if(SelectStatus.Selecting == this.selectStatus)
                {
                    // Captured before SetBounds changes the fields, so the area the old tracker
                    // covered can still be repainted.
                    Rectangle OldInvalidatedRect = new Rectangle();
                    OldInvalidatedRect = this.InvalidatedRect;

                    // Arguments such as TrueRect.Right are evaluated from the current fields
                    // before SetBounds overwrites them. The opposite edge therefore stays where it
                    // was.
                    switch(draggedHandle)
                    {
                        // Same as hitBottomRight: the anchor stays put and the far corner follows
                        // the mouse. Dragging above or left of the anchor makes width or height
                        // negative.
                        case TrackerHit.hitNothing://left mouse down to track
                                //save this state by using member method  
                                SetBounds(this.x, this.y, e.X - this.x, e.Y - this.y);
                                break; 
                        case TrackerHit.hitTopLeft:
                                // Moves the top-left corner and keeps the bottom-right corner
                                // fixed. A box at 10,20,100,50 with the mouse at 30,25 becomes
                                // 30,25,80,45.
                                SetBounds(e.X,e.Y,TrueRect.Right - e.X,TrueRect.Bottom - e.Y);
                                break; 
                        case TrackerHit.hitTopRight:
                            // Moves the top edge to the mouse while x stays put and the right edge
                            // follows the mouse.
                            SetBounds(this.x,e.Y,e.X - this.x,TrueRect.Bottom - e.Y);
                                break; 
                        case TrackerHit.hitBottomRight:
                            SetBounds(this.x, this.y, e.X - this.x, e.Y - this.y);
                            break; 
                        case TrackerHit.hitBottomLeft:
                            // Moves the left edge to the mouse. The right edge is kept, and the
                            // bottom is measured from the old top.
                            SetBounds(e.X, this.y, TrueRect.Right - e.X, e.Y - TrueRect.Top);
                            break; 
                        case TrackerHit.hitTop:
                            // Only the top edge moves. The width is copied unchanged.
                            SetBounds(this.x, e.Y, this.width,TrueRect.Bottom - e.Y);
                                break;
                        case TrackerHit.hitRight:
                            SetBounds(this.x, this.y, e.X - this.x, this.height);
                                break;
                        case TrackerHit.hitBottom:
                            // Only the bottom edge moves. This case reads the fields directly,
                            // which is equivalent to using the this-qualified forms.
                            SetBounds(x, y, width,e.Y - y);
                                break;
                        case TrackerHit.hitLeft:
                            // Only the left edge moves. The right edge stays at the old
                            // TrueRect.Right.
                            SetBounds(e.X, y, TrueRect.Right - e.X, height);
                                break;
                        case TrackerHit.hitMiddle:
                            // Translates the box so the original grab point stays under the
                            // cursor. With offset 50,50 and the mouse at 60,70 the corner lands at
                            // 10,20.
                            SetBounds(e.X-offsetSize.Width , e.Y - offsetSize.Height, this.width, this.height);
                            break;
                    }//end switch 

                    // The choice below depends on how the new area overlaps the old one. The
                    // buffer must cover both, so that erasing the old tracker and drawing the new
                    // one happen in one bitmap.
                    Rectangle NewInvalidatedRect = InvalidatedRect;

                     // The new area covers the old one, for example while growing. The normalized
                     // selection then sits exactly handleOffset inside the buffer.
                     if (NewInvalidatedRect.Contains(OldInvalidatedRect))
                {
                    // The buffer lives only for this block. After the block ends, bufferImage
                    // refers to a disposed bitmap.
                    using(this.bufferImage = new Bitmap(NewInvalidatedRect.Width, NewInvalidatedRect.Height))
                    {
                        using(Graphics g = System.Drawing.Graphics.FromImage(this.bufferImage))
                        {
                            if (this.dlgtDrawBlendedBufferImage != null)
                            {
                                this.dlgtDrawBlendedBufferImage.Invoke(NewInvalidatedRect,g);
                            }

                            // InvalidatedRect starts handleOffset before the normalized selection,
                            // so the selection's top-left corner in the buffer is 3,3.
                            Point offsetPoint = new Point(0, 0);
                            offsetPoint.X = handleOffsetX;
                            offsetPoint.Y = handleOffsetY;
                            if(this.dlgtDrawOriginalBufferImage != null)
                            {
                                //the tracker rectangle
                                Rectangle rect = TrueRect;
                                //normalize the rectangle
                                NormalizeRect(ref rect);

                                dlgtDrawOriginalBufferImage.Invoke(rect, offsetPoint, g);
                            }

                            //direct paint the rectTracker to the buffer image
                            DirectPaintTracker(offsetPoint, g);

                            // Hands the whole composed area back for display. The tracker itself
                            // never draws to the owner during a drag.
                            if(this.dlgtDrawImageToForm != null)
                            {
                                dlgtDrawImageToForm.Invoke(NewInvalidatedRect, this.bufferImage);
                            }
                        }
                    }
                }
                else if (OldInvalidatedRect.Contains(NewInvalidatedRect))
                {
                    // The old area covers the new one, for example while shrinking, so the buffer
                    // is sized to the old area.
                    using(this.bufferImage = new Bitmap(OldInvalidatedRect.Width, OldInvalidatedRect.Height))
                    {
                        using(Graphics g = System.Drawing.Graphics.FromImage(this.bufferImage))
                        {

                            if (this.dlgtDrawBlendedBufferImage != null)
                            {
                                this.dlgtDrawBlendedBufferImage.Invoke(OldInvalidatedRect,g);
                            }

                            Point offsetPoint = new Point(0, 0);
                            // Moves the offset by the new area's position within the old one.
                            // Shrinking 7,17,107,57 via the top-left handle to 27,22,87,52 gives
                            // 3+20 and 3+5, which is 23,8.
                            offsetPoint.X = handleOffsetX + NewInvalidatedRect.X - OldInvalidatedRect.X;
                            offsetPoint.Y = handleOffsetY + NewInvalidatedRect.Y - OldInvalidatedRect.Y;

                            if(this.dlgtDrawOriginalBufferImage != null)
                            {
                                //the tracker rectangle
                                Rectangle rect = TrueRect;
                                //normalize the rectangle
                                NormalizeRect(ref rect);
                                dlgtDrawOriginalBufferImage.Invoke(rect, offsetPoint, g);
                            }

                            //direct paint the rectTracker to the buffer image
                            DirectPaintTracker(offsetPoint, g);                    
                            
                            if(this.dlgtDrawImageToForm != null)
                            {
                                dlgtDrawImageToForm.Invoke(OldInvalidatedRect, this.bufferImage);
                            }
                        }
                    }
                }
                else if (OldInvalidatedRect.IntersectsWith(NewInvalidatedRect))
                {
                    // For a partial overlap, the union is the smallest rectangle covering both
                    // areas, and the offset is measured from its corner.
                    Rectangle invalidatedUnion = Rectangle.Union(NewInvalidatedRect, OldInvalidatedRect);

                    using(this.bufferImage = new Bitmap(invalidatedUnion.Width, invalidatedUnion.Height))
                    {
                        using(Graphics g = System.Drawing.Graphics.FromImage(this.bufferImage))
                        {
                            if (this.dlgtDrawBlendedBufferImage != null)
                            {
                                this.dlgtDrawBlendedBufferImage.Invoke(invalidatedUnion,g);
                            }

                            Point offsetPoint = new Point(0, 0);
                            // Same relation as before: the handle offset plus the new area's
                            // distance from the union's corner.
                            offsetPoint.X = handleOffsetX + NewInvalidatedRect.X - invalidatedUnion.X;
                            offsetPoint.Y = handleOffsetY + NewInvalidatedRect.Y - invalidatedUnion.Y;

                            if(this.dlgtDrawOriginalBufferImage != null)
                            {
                                //the tracker rectangle
                                Rectangle rect = TrueRect;
                                //normalize the rectangle
                                NormalizeRect(ref rect);

                                dlgtDrawOriginalBufferImage.Invoke(rect, offsetPoint, g);
                            }

                            //direct paint the rectTracker to the buffer image
                            DirectPaintTracker(offsetPoint, g);                    

                            if(this.dlgtDrawImageToForm != null)
                            {
                                dlgtDrawImageToForm.Invoke(invalidatedUnion, this.bufferImage);
                            }
                        }
                    }
                }
                else
                {
                    // The areas do not touch, as when a fast move jumps the box. Only the old area
                    // is repainted, and the new tracker is not drawn on this move.
                    using(this.bufferImage = new Bitmap(OldInvalidatedRect.Width, OldInvalidatedRect.Height))
                    {
                        using(Graphics g = System.Drawing.Graphics.FromImage(this.bufferImage))
                        {                            
                            if (this.dlgtDrawBlendedBufferImage != null)
                            {
                                this.dlgtDrawBlendedBufferImage.Invoke(OldInvalidatedRect, g);
                            }

                            // No original image or tracker is drawn in this case, only the
                            // background delegate's output.
                            if(this.dlgtDrawImageToForm != null)
                            {
                                dlgtDrawImageToForm.Invoke(OldInvalidatedRect, this.bufferImage);
                            }                           
                        }
                    }
                }
                }// end if(Selecting)

            }    
            else if(e.Button == MouseButtons.None)
            {
                // With no button held, the cursor previews what a press here would grab. Before
                // any selection, the handles are empty, so the result is hitMiddle or hitNothing.
                TrackerHit tmphit = HitTest(new Point(e.X,e.Y));
                SetCursor(tmphit);

                // The tip follows the mouse only while nothing is selected.
                if(SelectStatus.Empty == this.selectStatus)
                {
                    // Passes control-relative mouse coordinates. ShowTip compares them against the
                    // primary screen's working area.
                    this.ShowTip(EmptySelectionTipText, e.X, e.Y);
                }
            }
        }

        private void DoMouseUp(object sender,MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        /// <summary>
        /// Finishes a left-button drag. A left release also runs in Selected state, where it only
        /// renormalizes the unchanged rectangle.
        /// </summary>
        protected virtual void OnMouseUp(MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                if(SelectStatus.Selecting == this.selectStatus)
                {
                    // A release in Selecting state commits the selection, whether it was new or an
                    // existing one being adjusted.
                    this.selectStatus = SelectStatus.Selected;
                }

                /*After the left mouse up, if the selected rectangle represents a valid clip rectangle, 
                * normalize the selection arguments rectangle and update the currently used rect range and refresh 
                * the handle rectangle`s range to match up the tracker rectangle
                * else re-initilize all the arguments to draw a new selection rectangle

                */
                if(!SelectionIsEmpty())
                {
                    // Makes the fields positive-sized so HitTest, TrueRect.Contains and the
                    // handles see a normal rectangle from here on.
                    NormalizeRect(ref x,ref y,ref width,ref height);
                    RefreshHandleRects(this.TrueRect);
                }
                else
                {
                    // A click without a real drag resets to Empty, so the next press starts a new
                    // selection.
                    InitilizeTracker();
                }
            }
        }

        /// <summary>
        /// Not attached to any event in this class, and its body is empty.
        /// </summary>
        private void DoMouseHover(object sender,MouseEventArgs e)
        {
        }

        /// <summary>
        /// Empty hook that nothing here calls.
        /// </summary>
        protected virtual void OnMouseHover(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Attached to the owner's MouseLeave event in the constructor.
        /// </summary>
        private void DoMouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        protected virtual void OnMouseLeave(EventArgs e)
        {
            // Puts back the cursor captured in the constructor, which SetCursor had replaced.
            owner.Cursor = this.originalCursor;
            // Hiding the tip keeps it from staying behind at its last position after the mouse
            // leaves.
            this.trackerTip.Hide();
        }

        /// <summary>
        /// Places the tip 15 pixels below and to the right of the mouse. It is clamped against the
        /// primary screen's working area and flipped above-left near the bottom-right corner.
        /// </summary>
        private void ShowTip(string _tipText, int originX, int originY)
        {
            // Gap between the cursor and the tip in each direction.
            int space = 15;

            int offsetX = space;
            int offsetY = space;

            int x = originX + offsetX;
            int y = originY + offsetY;

            this.trackerTip.Text = _tipText;
            // Read after the text is set, so AutoSize has already resized the label to fit.
            tipSize = this.trackerTip.Size;

            // Pulls the tip back 2 pixels inside the working-area width. With a width of 1920 and
            // a 250-wide tip at x 1815, x becomes 1668.
            if (x + tipSize.Width > Screen.PrimaryScreen.WorkingArea.Width)
            {
                x = Screen.PrimaryScreen.WorkingArea.Width - tipSize.Width - 2;

            }
            if (y + tipSize.Height > Screen.PrimaryScreen.WorkingArea.Height)
            {
                y = Screen.PrimaryScreen.WorkingArea.Height - tipSize.Height - 2;
            }

            // When the cursor is within the tip size plus 3 of both the right and bottom edges,
            // the tip moves above-left. A 250x60 tip at 1800,1000 in a 1920x1040 area lands at
            // 1535,925.
            if ((originX > Screen.PrimaryScreen.WorkingArea.Width - tipSize.Width - 3) && originX < Screen.PrimaryScreen.WorkingArea.Width)
            {
                if ((originY > Screen.PrimaryScreen.WorkingArea.Height - tipSize.Height - 3) && originY < Screen.PrimaryScreen.WorkingArea.Height)
                {
                    x = originX - tipSize.Width - space;
                    y = originY - tipSize.Height - space;
                }
            }

            // Showing the tip on every move while Empty keeps it following the cursor.
            this.trackerTip.Location = new Point(x, y);
            this.trackerTip.Show();
        }


        /// <summary>
        /// to set the handle rectangles` size and location to be on the right place
        /// </summary>
        /// <param name="hostRect"></param>
        public void RefreshHandleRects(Rectangle hostRect)
        {
            // A zero-size rectangle at a non-zero location is not Rectangle.Empty, so it still
            // gets handles stacked on one point.
            if(Rectangle.Empty != hostRect)
            {
                // Each square's corner is shifted by the handle offset so the 6x6 square is
                // centred on its anchor point. For a top-left corner at 10,20, the square starts
                // at 7,17.
                this.handleRects[(int)(TrackerHit.hitTopLeft)] = new Rectangle(new Point(hostRect.Left - handleOffsetX,hostRect.Top - handleOffsetY), RectTracker.handleSize);
                this.handleRects[(int)(TrackerHit.hitTopRight)] = new Rectangle(new Point(hostRect.Right - handleOffsetX, hostRect.Top - handleOffsetY), RectTracker.handleSize);
                this.handleRects[(int)(TrackerHit.hitBottomRight)] = new Rectangle(new Point(hostRect.Right - handleOffsetX, hostRect.Bottom - handleOffsetY), RectTracker.handleSize);
                this.handleRects[(int)(TrackerHit.hitBottomLeft)] = new Rectangle(new Point(hostRect.Left - handleOffsetX, hostRect.Bottom - handleOffsetY), RectTracker.handleSize);
                // Midpoints use integer division, so a 101-pixel width puts the top handle's
                // centre 50 pixels in.
                this.handleRects[(int)(TrackerHit.hitTop)] = new Rectangle(new Point(hostRect.Left + hostRect.Width/2 - handleOffsetX, hostRect.Top - handleOffsetY), RectTracker.handleSize);
                this.handleRects[(int)(TrackerHit.hitRight)] = new Rectangle(new Point(hostRect.Right - handleOffsetX, hostRect.Top + hostRect.Height/2 - handleOffsetY), RectTracker.handleSize);
                this.handleRects[(int)(TrackerHit.hitBottom)] = new Rectangle(new Point(hostRect.Left + hostRect.Width/2 - handleOffsetX, hostRect.Bottom - handleOffsetY), RectTracker.handleSize);
                this.handleRects[(int)(TrackerHit.hitLeft)] = new Rectangle(new Point(hostRect.Left - handleOffsetX, hostRect.Top + hostRect.Height/2 - handleOffsetY), RectTracker.handleSize);
            }
            else
            {
                // Empty handles never contain a point, so HitTest skips them.
                this.handleRects[(int)(TrackerHit.hitTopLeft)]= Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitTopRight)] = Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitBottomRight)] = Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitBottomLeft)]= Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitTop)] = Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitRight)] = Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitBottom)] = Rectangle.Empty;
                this.handleRects[(int)(TrackerHit.hitLeft)] = Rectangle.Empty;

            }
        }

        /// <summary>
        /// determine the mouse position to be on one of the cursor change place 
        /// </summary>
        /// <param name="testPoint"></param>
        /// <returns>if not return TrackerHit.hitNothing</returns>
        public TrackerHit HitTest(Point testPoint)
        {
            // Handles are tested in index order before the body, so where squares overlap, the
            // earlier index wins. On a tiny box, for example, a corner wins over an edge.
            for(int i = 0; i < 8; i ++)
            {
                // Relies on slot i holding the handle for TrackerHit value i.
                if(this.handleRects[i].Contains(testPoint))
                {
                    return (TrackerHit)i;
                }
            }

            // Uses the raw field rectangle. Only after OnMouseUp has normalized it does Contains
            // work for selections drawn up or left.
            if(this.TrueRect.Contains(testPoint))
            {
                return TrackerHit.hitMiddle;
            }            
            // Outside every handle and the body. A press here while Selected does not start a
            // drag.
            return TrackerHit.hitNothing;
        }

        /// <summary>
        /// set the mouse cursor to be displayed the resize postion to make sure the user to resize the selected rectangle size through his mouse`s drag 
        /// </summary>
        /// <param name="hitCode">the mouse position in the range of the selected cursor area's Enum code</param>
        public void SetCursor(TrackerHit hitCode)
        {
            // Sets the owner's cursor to the resize arrow that matches the hit part.
            switch(hitCode)
            {
                // The cross cursor is used both for "draw a new selection" and for any point
                // outside an existing one.
                case TrackerHit.hitNothing:
                        owner.Cursor = Cursors.Cross;
                        break;
                case TrackerHit.hitTopLeft:
                case TrackerHit.hitBottomRight:
                        owner.Cursor = Cursors.SizeNWSE;
                        break;
                case TrackerHit.hitTopRight:
                case TrackerHit.hitBottomLeft:
                        owner.Cursor = Cursors.SizeNESW;
                        break;
                case TrackerHit.hitTop:
                case TrackerHit.hitBottom:
                        owner.Cursor = Cursors.SizeNS;
                        break;
                case TrackerHit.hitRight:
                case TrackerHit.hitLeft:
                        owner.Cursor = Cursors.SizeWE;
                        break;
                case TrackerHit.hitMiddle:
                        owner.Cursor = Cursors.SizeAll;
                        break;
                // Reached only by a TrackerHit value outside the named members.
                default:
                    owner.Cursor = Cursors.Arrow;
                    break;
            }
        }
    }
}
