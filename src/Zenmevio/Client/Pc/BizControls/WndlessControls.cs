/*
 * Hosts windowless controls on a FormEx and routes the form's mouse and paint events to them.
 * WndlessControls is an indexed list: it gives each control its list index as Handle and raises
 * ControlAdded, which the manager handles by setting the control's Parent to the form.
 * WndlessControlManager takes client and non-client events, finds the target control with
 * GetControlAt or PointInRect, and forwards the event. For WndlessBoxButton it often sets the
 * Hover or Normal state itself and shows one shared ToolTip. Boolean results tell the caller
 * whether the event was handled or a button changed state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmevio.Base;
using WelreTia;
using Zenmevio.Client.Utils;
using Drawing = System.Drawing;
using System.Windows.Forms;
using Zenmevio.Utils;
namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Receives the index of the control that was added or replaced.
    /// </summary>
    public delegate void ControlHandler(int index);
    public class WndlessControls : System.Collections.CollectionBase
    {
        #region 扩展
        #region Events
        public event ControlHandler ControlAdded;
        #endregion
        #endregion
        public WndlessControls() : base() { }

        public int Add(XFormWndlessControl control)
        {
            int index = List.Add(control);
            // The control's Handle is set to its position in the list.
            control.Handle = index; 

            // The event is raised after the insert, so subscribers can read the control back
            // through the indexer.
            if (ControlAdded != null)
                ControlAdded(index);
            return index;
        }
        /// <summary>
        /// Puts control in the place (and Handle) of the control at index.
        /// </summary>
        public void Replace(int index, XFormWndlessControl control)
        {
            // CollectionBase throws for an index outside the list. The control that was replaced
            // keeps its old Handle value.
            List[index] = control;
            control.Handle = index;
            if (ControlAdded != null)
                ControlAdded(index);
        }
        public XFormWndlessControl this[int index]
        {
            get
            {
                return List[index] as XFormWndlessControl;
            }
        }
    }
    public class WndlessControlManager
    {
        private WndlessControls _controls;
        /// <summary>
        /// The owning form. Every added control gets it as Parent, and it receives the
        /// invalidations and the cursor.
        /// </summary>
        private FormEx _parent;
        private ToolTip _tip;
        /// <summary>
        /// Offset added to a control's rectangle during a client hit test when that rectangle is
        /// not already adjusted.
        /// </summary>
        private Drawing.Point _location;
        public WndlessControlManager(FormEx parent)
        {
            _parent = parent;
            _controls = new WndlessControls();
            // The handler is attached before any control can be added, so every control gets its
            // Parent.
            _controls.ControlAdded += new ControlHandler(_controls_ControlAdded);
            _tip = new ToolTip();
        }

        void _controls_ControlAdded(int index)
        {
            XFormWndlessControl control = _controls[index];
            control.Parent = _parent;
        }

        public WndlessControls Controls
        {
            get
            {
                return _controls;
            }
        }
        public bool MouseDown(MouseEventArgs e)
        {
            Drawing.Point pt = new Drawing.Point(e.X, e.Y);

            // Looks up the control with adjusted false. Inside GetControlAt, a visible client-area
            // control is still tested without the Location offset.
            XFormWndlessControl Comtrol = GetControlAt(pt, false);
            if (Comtrol != null)
            {
                WndlessBoxButton Button = Comtrol as WndlessBoxButton;
                if (Button != null)
                {
                    // A button that handles the press ends the search with true. For other
                    // controls, the result of OnMouseDown is ignored, and the method returns
                    // false.
                    bool bRaise = Comtrol.OnMouseDown(e);
                    if (bRaise)
                        return true;
                    ShowTip(Comtrol, false);
                }
                else
                    Comtrol.OnMouseDown(e);
            }
            return false;
        }
        public bool NcMouseDbClick(Drawing.Graphics g, Drawing.Point pt, MouseButtons button,bool bNonClient)
        {
            XFormWndlessControl control = GetControlAt(pt, true, bNonClient);
            if (control != null)
            {
 
                // Returns the control's own double-click result. Without a hit, it returns false.
                bool bRaise = control.NcMouseDblClick(g, pt);
                if (bRaise)
                    return true;
            }
            return false;
        }

        public bool NcMouseDown(Drawing.Graphics g, Drawing.Point pt, MouseButtons button,bool bNonClient)
        {

            XFormWndlessControl control = GetControlAt(pt,true,bNonClient);
            if (control != null)
            {
                bool bRaise = control.OnNcMouseDown(g, pt, button);
                if (bRaise)
                    return true;
            }
            // Returns true whether or not a control was hit or handled the press.
            return true;
        }

        public bool MouseUp(MouseEventArgs e)
        {
            // adjusted is true, so Location is never added in this lookup. The method returns true
            // in every path.
            XFormWndlessControl control = GetControlAt(new Drawing.Point(e.X, e.Y),true,false);
            if (control != null)
            {
                bool bRaise = control.OnMouseUp(e);
                if (bRaise)
                    return true;
            }
            return true;
        }

        public bool NcMouseUp(Drawing.Graphics g, Drawing.Point pt, MouseButtons button,bool bNonClient)
        {
            XFormWndlessControl control = GetControlAt(pt,true,bNonClient);
            if (control != null)
            {
                bool bRaise = control.OnNcMouseUp(g, pt, button);
                if (bRaise)
                    return true;
            }
            return true;
        }
        public bool NcMouseLeave()
        {
            // Buttons are reset only when their HitTestCode is not None. Every other control gets
            // OnMouseLeave with a new EventArgs.
            foreach (XFormWndlessControl comtrol in _controls)
            {
                WndlessBoxButton Button = comtrol as WndlessBoxButton;
                if (Button != null)
                {
                    FormDirection HitTestCode = comtrol.HitTestCode;
                    if (HitTestCode != FormDirection.None)
                    {
                        Button.State = BoxButtonState.Normal;                        
                        Button.Invalidate();
                    }
                }
                else
                {
                    EventArgs e = new EventArgs();
                    comtrol.OnMouseLeave(e);
                }
            }
            return true;


        }
        public bool NcMouseMove(Drawing.Graphics g, Drawing.Point pt)
        {
            // At most one button changes state per call, because the first change returns false
            // and ends the loop. For example, when the pointer moves from button A to button B and
            // A comes first in the list, A is reset now and B turns Hover on the next move. The
            // method returns true only when no button changed.
            foreach (XFormWndlessControl comtrol in _controls)
            {
                WndlessBoxButton Button = comtrol as WndlessBoxButton;
                if (Button != null)
                {
                    // PointInNcRect shifts the point into the rectangles' coordinates before
                    // testing.
                    if (PointInNcRect(pt, comtrol.Rectangle,comtrol.NonClientArea))
                    {
                        if (Button.State == BoxButtonState.Normal)
                        {
                            BoxButtonState oldstate = Button.State;

                            Button.State = BoxButtonState.Hover;

                            if (oldstate != Button.State)
                            {
                                Button.Invalidate();
                            }
                            return false;
                        }
                    }
                    else
                    {
                        if (Button.State != BoxButtonState.Normal)
                        {
                            Button.State = BoxButtonState.Normal;
                            Button.Invalidate();
                            return false;
                        }
                    }
                }
                else
                {
                    // Non-button controls get OnNcMouseMove only when the point is inside them.
                    // Their result is ignored, and the loop goes on.
                    if (PointInNcRect(pt, comtrol.Rectangle,comtrol.NonClientArea))
                        comtrol.OnNcMouseMove(g, pt);
                }
            }
            return true;
        }
        public bool MouseMove(MouseEventArgs e)
        {
            foreach (XFormWndlessControl comtrol in _controls)
            {
                WndlessBoxButton Button = comtrol as WndlessBoxButton;
                // Only visible controls in the client area take part. The first button whose state
                // changes invalidates its rectangle on the form and returns true.
                if (comtrol.Visible && !comtrol.NonClientArea)
                {
                    if (Button != null)
                    {
                        if (PointInRect(new Drawing.Point(e.X, e.Y), comtrol.Rectangle))
                        {
                            if (Button.State != BoxButtonState.Hover)
                            {
                                if (!Button.NonClientArea)
                                    ShowTip(Button);
                                Button.State = BoxButtonState.Hover;
                                _parent.Invalidate(Button.Rectangle);
                                return true;
                            }
                        }
                        else
                        {
                            if (Button.State != BoxButtonState.Normal)
                            {
                                Button.State = BoxButtonState.Normal;
                                _parent.Invalidate(Button.Rectangle);
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (PointInRect(new Drawing.Point(e.X, e.Y), comtrol.Rectangle))
                        {
                            // The first non-button under the pointer ends the loop, and its
                            // OnMouseMove result is returned.
                            return comtrol.OnMouseMove(e);
                        }
                    }
                }
            }
            return false;
        }
        public bool MouseDblClick(EventArgs e)
        {
            Drawing.Point pt = Drawing.Point.Empty;
            MouseEventArgs mevt = e as MouseEventArgs;
            // A plain EventArgs carries no position, so the current cursor position is converted
            // to client coordinates instead.
            if (mevt == null)
            {
                ChatEditCtrlManager.GetCursorPos(ref pt);
                pt = _parent.PointToClient(pt);
            }
            else
            {
                pt = new Drawing.Point(mevt.X, mevt.Y);
            }
            foreach (XFormWndlessControl comtrol in _controls)
            {
                // Picks the first client-area control in the list that contains the point.
                // Visibility is not checked here.
                if (PointInRect(pt, comtrol.Rectangle) && !comtrol.NonClientArea)
                {
                    comtrol.MouseDblClick(e);
                    return true;
                }
            }
            return false;
        }

        public bool MouseClick(EventArgs e)
        {
            Drawing.Point zero = Drawing.Point.Empty;
            // The position always comes from the current cursor, because the EventArgs passed in
            // may have no coordinates.
            ChatEditCtrlManager.GetCursorPos(ref zero);
            Drawing.Point pt = _parent.PointToClient(zero);

            foreach (XFormWndlessControl comtrol in _controls)
            {
                if (comtrol.Visible && !comtrol.NonClientArea)
                {
                    WndlessBoxButton Button = comtrol as WndlessBoxButton;
                    if (Button != null)
                    {
                        if (PointInRect(pt, comtrol.Rectangle))
                        {
                            // Sets Hover before raising the click and invalidates only the
                            // button's rectangle.
                            Button.State = BoxButtonState.Hover;
                            ShowTip(Button, false);
                            _parent.Invalidate(Button.Rectangle);
                            Button.RaiseClick(_parent, e);
                            return true;
                        }
                    }
                    else
                    {
                        if (PointInRect(pt, comtrol.Rectangle))
                            return comtrol.MouseClick(e);
                    }
                }
            }
            return false;
        }


        public void OnPaint(Drawing.Graphics g, Drawing.Rectangle clipRectangle)
        {
            
            // Paints in list order, so a later control draws over an earlier one where they
            // overlap. Each control decides itself whether it draws in the client area.
            foreach (XFormWndlessControl comtrol in _controls)
            {
                comtrol.OnPaint(g, clipRectangle);
            }
        }
        public void OnNcPaint(Drawing.Graphics g, Drawing.Rectangle clipRectangle)
        {
            foreach (XFormWndlessControl comtrol in _controls)
            {
                comtrol.OnNcPaint(g, clipRectangle);
            }
        }
        public void MouseLeave(EventArgs e)
        {
            #region 5.0 所有控件 OnMouseLeave
            // Handles controls the same way as NcMouseLeave, then hides the shared tooltip.
            foreach (XFormWndlessControl comtrol in _controls)
            {
                WndlessBoxButton Button = comtrol as WndlessBoxButton;
                if (Button != null)
                {
                    FormDirection HitTestCode = comtrol.HitTestCode;
                    if (HitTestCode != FormDirection.None)
                    {
                        Button.State = BoxButtonState.Normal;
                        Button.Invalidate();
                    }
                }
                else
                {
                    comtrol.OnMouseLeave(e);
                }
            }
            #endregion
            HideTip();
        }


        public void Dispose()
        {
            // Disposes each control and then the tooltip. The controls stay in the collection.
            foreach (XFormWndlessControl control in _controls)
            {
                control.Dispose();
            }
            if (_tip != null)
                _tip.Dispose();
        }
        public bool PointInNcRect(Drawing.Point pt, Drawing.Rectangle rect, bool nonClient)
        {
            // For non-client points, adds 2 and 4 and subtracts the origin of the primary work
            // area. For example, with WorkingArea.Top 40, the point (100, 50) becomes (102, 14).
            if (nonClient)
            {
                pt.X = pt.X + 2;
                pt.Y = pt.Y + 4;
                pt.X = pt.X - SystemInformation.WorkingArea.Left;
                pt.Y = pt.Y - SystemInformation.WorkingArea.Top;
            }
            return PointInRect(pt, rect);
        }
        public bool PointInRect(Drawing.Point pt, Drawing.Rectangle rect)
        {
            // All four edges are inclusive, so Right and Bottom count as inside. For example,
            // Rectangle(10, 10, 20, 20) contains (30, 30).
            if (pt.X >= rect.Left && pt.X <= rect.Right && pt.Y >= rect.Top && pt.Y <= rect.Bottom)
                return true;
            return false;
        }
        public bool PointInRect(Drawing.Point pt, Drawing.Rectangle rect, bool adjusted)
        {
            // Only this method's copy of the rectangle is shifted by Location, because Rectangle
            // is a value type.
            if (!adjusted)
            {
                rect.X += _location.X;
                rect.Y += _location.Y;
            }
            return PointInRect(pt, rect);
        }
        public Drawing.Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }
        public FormDirection GetPoint(Drawing.Point pt, bool nonClient)
        {
            // Labels answer through UrlHitTest, so a URL can override the control's own code. With
            // no control under the point, the result is None.
            XFormWndlessControl comtrol = GetControlAt(pt, nonClient);
            if (comtrol == null)
                return FormDirection.None;

            if (comtrol is XFormWndlessLabel)
            {
                XFormWndlessLabel label = comtrol as XFormWndlessLabel;
                return label.UrlHitTest(pt);
            }
            return comtrol.HitTestCode;
        }
        public XFormWndlessControl GetControlAt(Drawing.Point pt, bool adjusted,bool nonClient)
        {
            foreach (XFormWndlessControl comtrol in _controls)
            {
                // For client lookups, a visible client-area control is always tested without the
                // Location offset. Invisible controls are shifted unless adjusted is true.
                bool bAdjusted = adjusted;
                if (!nonClient && !comtrol.NonClientArea && comtrol.Visible)   
                    bAdjusted = true;
                // A non-client lookup considers only non-client controls and ignores visibility. A
                // client lookup skips non-client controls at the inner check.
                if (!nonClient || comtrol.NonClientArea)
                {
                    if (nonClient)
                    {
                        if (PointInNcRect(pt, comtrol.Rectangle, comtrol.NonClientArea))
                            return comtrol;
                    }
                    else
                    {
                        if (PointInRect(pt, comtrol.Rectangle,bAdjusted))
                        {
                            if (nonClient || !comtrol.NonClientArea)
                                return comtrol;
                        }
                    }
                }
            }
            return null;
        }
        public XFormWndlessControl GetControlAt(Drawing.Point pt, bool nonClient)
        {
            return GetControlAt(pt, false, nonClient);
        }
        private void ShowTip(WndlessBoxButton button)
        {
            ShowTip(button, true);
        }
        private void HideTip()
        {
            // Only deactivates the tooltip. The text set by ShowTip stays attached to the form.
            _tip.Active = false;

        }
        private void ShowTip(XFormWndlessControl button, bool bShowTip)
        {
            // Scans the list for the given control. When it is found and bShowTip is true, the
            // shared tooltip is activated with the control's text on the form. With bShowTip
            // false, nothing visible happens.
            foreach (XFormWndlessControl comtrol in _controls)
            {
                WndlessBoxButton Button = comtrol as WndlessBoxButton;
                if (button.Equals((object)Button))
                {
                    if (bShowTip)
                    {


                        _tip.Active = true;
                        _tip.SetToolTip(_parent, button.ToolTipText);
                    }
                }
            }
        }

    }
}
