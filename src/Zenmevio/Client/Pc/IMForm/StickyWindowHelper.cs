/*
 * Snaps a WinForms window to the edges of the primary screen's working area, and to the facing
 * edges of one other form, while the user drags or resizes it. It works by rewriting the RECT that
 * WM_MOVING and WM_SIZING pass through LParam. StickProc is the entry point and keeps per-drag
 * state: which sides are stuck, the cursor-to-corner offset, and the rect tracked while stuck. It
 * asks CanStick, CanStickForm or ResizeTriger for a snapped rect and writes it back. When the
 * anchoring user setting is on, FormAutoResize or FormAutoResize2 then adjust the size.
 * WM_EXITSIZEMOVE clears the stuck state and raises both events, so the next drag starts fresh.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using Zenmevio.Client.Utils;
using WelreTia;

namespace Zenmevio.Client.Pc.IMForm
{
    #region Window Sticker
    public class StickyWindowHelper
    {
        /// <summary>
        /// Shared by every instance. FormAutoResize and FormAutoResize2 read its configuration
        /// without a null check, so it must be set before a drag or resize reaches them.
        /// </summary>
        private static User _currentUser = null;
        /// <summary>
        /// Snap distance in pixels, shared by all instances: an edge within this many pixels of a
        /// target edge, inclusive, is pulled onto it.
        /// </summary>
        public static int StickGap = 20;

        private Rectangle m_BeforeSize = Rectangle.Empty;

        /// <summary>
        /// Rect of the form while a move snap holds, rebuilt on each WM_MOVING from cursor plus
        /// _mouseOffset rather than from the system's proposed rect.
        /// </summary>
        private Rectangle _rcMoveCur;
        /// <summary>
        /// Rect tracked during a resize snap. While size_sticked is set, ResizeTriger moves its
        /// dragged edge by the cursor delta instead of reading LParam.
        /// </summary>
        private Rectangle _rcResizeCur;

        /// <summary>
        /// Size to restore when leaving auto-resize. A zero width or height means none has been
        /// recorded, and FormAutoResize checks for that before forcing this size.
        /// </summary>
        private Size _formSizeOfBeforeAutoResize;
        /// <summary>
        /// True while FormAutoResize has stretched the form to full working-area height at a side
        /// edge.
        /// </summary>
        private bool _autoResize;
        /// <summary>
        /// Ends true only when the last move had the cursor near the top or bottom edge. Both flags
        /// are handed to AHSCheckFormStateEvent when the drag ends.
        /// </summary>
        private bool _autoReposition;
        /// <summary>
        /// Offset from the cursor to the form's top-left, captured when a move snap starts and
        /// possibly recomputed by FormAutoResize, so later WM_MOVING messages can place the form at
        /// cursor plus offset.
        /// </summary>
        private Size _mouseOffset;

        private Form _originalForm;

        /// <summary>
        /// Sides the form is snapped to during the current drag. Sticked_None means the next
        /// WM_MOVING starts from the system's rect.
        /// </summary>
        private StickedPosition _move_sticked = StickedPosition.Sticked_None;
        /// <summary>
        /// True while a resize edge is snapped, so ResizeTriger tracks that edge from cursor
        /// deltas; cleared when the snap releases or the resize ends.
        /// </summary>
        private bool size_sticked = false;

        // 窗体在自动形式下的位置不做变化，但是要改变其大小
        public delegate void AutoHideShowCheckFormCustomStateDlgt(bool bAutoSize, bool bAutoReposition);
        /// <summary>
        /// Raised once at the end of each move or resize with the final auto-resize and reposition
        /// flags.
        /// </summary>
        public event AutoHideShowCheckFormCustomStateDlgt AHSCheckFormStateEvent;
        public delegate void AutoHideShowEnableTimerDlgt(bool bEnable);
        /// <summary>
        /// Raised with false on every WM_MOVING and with true on WM_EXITSIZEMOVE, so a subscriber
        /// can pause work for the length of a drag.
        /// </summary>
        public event AutoHideShowEnableTimerDlgt AHSEnableTimerEvent;

        public static User CurrentUser
        {
            set
            {
                _currentUser = value;
            }
            get
            {
                return _currentUser;
            }
        }

        /// <summary>
        /// The helper changes this form's bounds only by editing the rect inside the messages it is
        /// handed; it never sets the form's location or size itself.
        /// </summary>
        public StickyWindowHelper(Form form)
        {
            _originalForm = form;
            _prevMaxSize = _originalForm.MaximumSize;
            _prevMinSize = _originalForm.MinimumSize;
        }

        /// <summary>
        /// Must receive the form's window messages; anything but the three handled messages passes
        /// through untouched. Edits to the RECT behind LParam decide where the system places or
        /// sizes the window.
        /// </summary>
        public void StickProc(ref System.Windows.Forms.Message m)
        {
            Point mousePos;
            InnerWin32.RECT rect;
            switch (m.Msg)
            {
                case InnerWin32.WM_EXITSIZEMOVE:
                    {
                        // Ending a move or resize clears both snap states, so the next drag starts
                        // from the system's rect. It then re-enables whatever the timer event
                        // controls and reports the final auto flags.
                        System.Diagnostics.Debug.WriteLine("WM_EXITSIZEMOVE");
                        _move_sticked = StickedPosition.Sticked_None;
                        size_sticked = false;
                        if (AHSEnableTimerEvent != null)
                        {
                            AHSEnableTimerEvent(true);
                        }
                        if (AHSCheckFormStateEvent != null)
                        {
                            AHSCheckFormStateEvent(_autoResize, _autoReposition);
                        }
                    }
                    break;
                case InnerWin32.WM_MOVING:
                    {
                        System.Diagnostics.Debug.WriteLine("WM_MOVING");
                        #region 设置窗体位置
                        if (AHSEnableTimerEvent != null)
                        {
                            AHSEnableTimerEvent(false);
                        }
                        #endregion
                        // The cursor is sampled once, so the stick test, the offset and the
                        // auto-resize step all use the same position.
                        mousePos = Control.MousePosition;
                        Point formSticedLocation = Point.Empty;
                        rect = (InnerWin32.RECT)Marshal.PtrToStructure(m.LParam, typeof(InnerWin32.RECT));
                        // Not yet stuck: the system's proposed rect is tested against the
                        // working-area edges first, and against FormToStick only when no screen
                        // edge is near, so a screen edge wins when both are in range.
                        if (_move_sticked == StickedPosition.Sticked_None)
                        {
                            rect = (InnerWin32.RECT)Marshal.PtrToStructure(m.LParam, typeof(InnerWin32.RECT));
                            _rcMoveCur = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
                            _move_sticked = CanStick(_rcMoveCur, Screen.PrimaryScreen.WorkingArea, ref formSticedLocation);
                            if (_move_sticked == StickedPosition.Sticked_None && _FormToStick != null)
                            {
                                _move_sticked = CanStickForm(_rcMoveCur, _FormToStick.Bounds, ref formSticedLocation);
                            }
                            // On a new snap, the cursor's position relative to the corner is
                            // remembered so the form can follow the cursor again once it leaves
                            // the gap. Example with StickGap 20: proposed Left 15 and cursor X 115
                            // give an offset of -100, and the rect moves to Left 0 with its size
                            // kept.
                            if (_move_sticked > StickedPosition.Sticked_None)
                            {
                                _mouseOffset.Width = rect.Left - Control.MousePosition.X;
                                _mouseOffset.Height = rect.Top - Control.MousePosition.Y;

                                rect.Left = formSticedLocation.X;
                                rect.Top = formSticedLocation.Y;
                                rect.Right = _originalForm.Width + rect.Left;
                                rect.Bottom = _originalForm.Height + rect.Top;
                                Marshal.StructureToPtr(rect, m.LParam, true);
                            }
                        }
                        else
                        {
                            // Already stuck: the system's rect is ignored and the form is placed
                            // at cursor plus offset. Continuing the example, cursor X 110 gives
                            // Left 10, which still snaps to 0. Cursor X 130 gives Left 30, beyond
                            // the gap, so the snap releases and the rect is written at 30.
                            _rcMoveCur.Location = Point.Add(mousePos, _mouseOffset);
                            _rcMoveCur.Size = _originalForm.Size;

                            _move_sticked = CanStick(_rcMoveCur, Screen.PrimaryScreen.WorkingArea, ref formSticedLocation);
                            if (_move_sticked == StickedPosition.Sticked_None && _FormToStick != null)
                            {
                                _move_sticked = CanStickForm(_rcMoveCur, _FormToStick.Bounds, ref formSticedLocation);
                            }
                            if (_move_sticked == StickedPosition.Sticked_None)
                            {
                                rect.Left = _rcMoveCur.Left;
                                rect.Top = _rcMoveCur.Top;
                                rect.Right = _originalForm.Width + rect.Left;
                                rect.Bottom = _originalForm.Height + rect.Top;
                                Marshal.StructureToPtr(rect, m.LParam, true);
                            }
                            else
                            {
                                rect.Left = formSticedLocation.X;
                                rect.Top = formSticedLocation.Y;
                                rect.Right = _originalForm.Width + rect.Left;
                                rect.Bottom = _originalForm.Height + rect.Top;
                                Marshal.StructureToPtr(rect, m.LParam, true);
                            }
                        }
                        // Runs after the snap, so when the anchoring setting is on its
                        // cursor-based edge handling overrides the snapped rect. It may also
                        // rewrite _mouseOffset.
                        FormAutoResize(mousePos, new Point(rect.Left, rect.Top), m.LParam, ref _mouseOffset);
                    }
                    break;
                case InnerWin32.WM_SIZING:
                    {
                        System.Diagnostics.Debug.WriteLine("WM_SIZING");
                        Point mousePos2 = Control.MousePosition;
                        rect = (InnerWin32.RECT)Marshal.PtrToStructure(m.LParam, typeof(InnerWin32.RECT));
                        // A resize snap starts from the system's rect. Once it holds, ResizeTriger
                        // keeps moving _rcResizeCur by cursor deltas from _prevMousePos, so the
                        // edge stays put until that virtual edge leaves the gap.
                        if (!size_sticked)
                        {
                            rect = (InnerWin32.RECT)Marshal.PtrToStructure(m.LParam, typeof(InnerWin32.RECT));
                            _rcResizeCur = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);

                            Rectangle resizeStickedRect = Rectangle.Empty;
                            if (ResizeTriger(ref _rcResizeCur, (int)m.WParam, ref resizeStickedRect))
                            {
                                // Baseline for the cursor deltas applied while the snap holds.
                                _prevMousePos = mousePos2;
                                size_sticked = true;

                                rect.Left = resizeStickedRect.Left;
                                rect.Top = resizeStickedRect.Top;
                                rect.Right = resizeStickedRect.Right;
                                rect.Bottom = resizeStickedRect.Bottom;
                                Marshal.StructureToPtr(rect, m.LParam, true);
                            }
                        }
                        else
                        {
                            Rectangle resizeStickedRect = Rectangle.Empty;
                            // When the virtual edge leaves the gap, the snap drops and LParam
                            // keeps the system's proposal, so the edge jumps to where the cursor
                            // has dragged it.
                            if (!ResizeTriger(ref _rcResizeCur, (int)m.WParam, ref resizeStickedRect))
                            {
                                size_sticked = false;
                            }
                            else
                            {
                                rect.Left = resizeStickedRect.Left;
                                rect.Top = resizeStickedRect.Top;
                                rect.Right = resizeStickedRect.Right;
                                rect.Bottom = resizeStickedRect.Bottom;
                                Marshal.StructureToPtr(rect, m.LParam, true);
                            }
                        }
                        // The final rect, snapped or not, becomes the size to restore after
                        // auto-resize.
                        Rectangle newBound = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
                        FormAutoResize2(newBound);
                    }
                    break;
            }
        }

        // 窗体的自动缩放问题
        private void FormAutoResize(Point cursorLocation, Point newFormLocation, IntPtr newBound, ref Size mouseOffset)
        {
            // Acts only for EForm windows with the anchoring setting on; otherwise the snapped
            // rect from StickProc stands. The branch is chosen by the cursor, not the form: the
            // first of left, right, top and bottom whose edge lies within StickGap of the cursor
            // wins. It uses the screen containing the form, whereas snapping uses the primary
            // screen.
            if (CurrentUser.Configuration.UserSetting.MainWindowSetting.WindowsAnchor == false)
            {
                return;
            }
            if (!(_originalForm is EForm))
            {
                return;
            }
            Rectangle workingAreaRect = Screen.FromControl(_originalForm).WorkingArea;
            InnerWin32.RECT newBoundRect = new InnerWin32.RECT();
            // Cursor at the left edge: the form keeps its width but spans the full working-area
            // height at the left. The pre-stretch size is saved only on entry, so repeated
            // messages do not overwrite it with the stretched size.
            if (Math.Abs(cursorLocation.X - workingAreaRect.Left) <= StickGap)
            {
                if (!_autoResize)
                {
                    _autoResize = true;    // FORM真正处于自动隐藏/显示状态，其他地方都是“临时”的
                    _autoReposition = false;
                    _formSizeOfBeforeAutoResize = _originalForm.Size;
                }
                newBoundRect.Left = workingAreaRect.Left;
                newBoundRect.Top = workingAreaRect.Top;
                newBoundRect.Right = _originalForm.Width + workingAreaRect.Left;
                newBoundRect.Bottom = workingAreaRect.Bottom;
                Marshal.StructureToPtr(newBoundRect, newBound, true);
            }
            else if (Math.Abs(cursorLocation.X - workingAreaRect.Right) <= StickGap)
            {
                if (!_autoResize)
                {
                    _autoResize = true;    // FORM真正处于自动隐藏/显示状态，其他地方都是“临时”的
                    _autoReposition = false;
                    _formSizeOfBeforeAutoResize = _originalForm.Size;
                }
                // Right edge: the same stretch, aligned so Right equals the working-area right.
                // With width 300 and right 1920, Left becomes 1620.
                newBoundRect.Left = workingAreaRect.Right - _originalForm.Width;
                newBoundRect.Top = workingAreaRect.Top;
                newBoundRect.Right = workingAreaRect.Right;
                newBoundRect.Bottom = workingAreaRect.Bottom;
                Marshal.StructureToPtr(newBoundRect, newBound, true);
            }
            else if (Math.Abs(cursorLocation.Y - workingAreaRect.Top) <= StickGap)
            {
                // Top edge: a normal form only has its Top set to the working-area top. A
                // stretched form also leaves auto-resize and gets its saved size back.
                if (_autoResize != true)
                {
                    newBoundRect.Left = newFormLocation.X;
                    newBoundRect.Top = workingAreaRect.Top;
                    newBoundRect.Right = _originalForm.Width + newBoundRect.Left;
                    newBoundRect.Bottom = _originalForm.Height + newBoundRect.Top;
                    Marshal.StructureToPtr(newBoundRect, newBound, true);
                }
                else
                {
                    _autoResize = false;   // FORM真正处于自动隐藏显示状态
                    newBoundRect.Left = newFormLocation.X;
                    newBoundRect.Top = workingAreaRect.Top;
                    newBoundRect.Right = _formSizeOfBeforeAutoResize.Width + newBoundRect.Left;
                    newBoundRect.Bottom = _formSizeOfBeforeAutoResize.Height + newBoundRect.Top;
                    Marshal.StructureToPtr(newBoundRect, newBound, true);
                }
                _autoReposition = true;
            }
            else if (Math.Abs(cursorLocation.Y - workingAreaRect.Bottom) <= StickGap)
            {
                // Bottom edge: a normal form is moved so its bottom sits on the working-area
                // bottom, with its size kept.
                if (_autoResize != true)
                {
                    newBoundRect.Left = newFormLocation.X;
                    newBoundRect.Top = workingAreaRect.Bottom - _originalForm.Height;
                    newBoundRect.Right = _originalForm.Width + newFormLocation.X;
                    newBoundRect.Bottom = workingAreaRect.Bottom;
                    Marshal.StructureToPtr(newBoundRect, newBound, true);
                }
                else
                {
                    // A stretched form gets its saved size back at the new location. If that rect
                    // would not contain the cursor, it is rebuilt with Top at the current height
                    // minus the saved height, and _mouseOffset is recomputed so later WM_MOVING
                    // messages keep the cursor at that point of the form.
                    _autoResize = false;   // FORM真正处于自动隐藏显示状态
                    newBoundRect.Left = newFormLocation.X;
                    newBoundRect.Top = newFormLocation.Y;
                    newBoundRect.Right = _formSizeOfBeforeAutoResize.Width + newBoundRect.Left;
                    newBoundRect.Bottom = _formSizeOfBeforeAutoResize.Height + newBoundRect.Top;
                    Rectangle bckSize = new Rectangle(newBoundRect.Left, newBoundRect.Top, newBoundRect.Right - newBoundRect.Left, newBoundRect.Bottom - newBoundRect.Top);
                    if (bckSize.Contains(cursorLocation) == true)
                    {
                        Marshal.StructureToPtr(newBoundRect, newBound, true);
                    }
                    else
                    {
                        newBoundRect.Left = newFormLocation.X;
                        newBoundRect.Top = _originalForm.Height - _formSizeOfBeforeAutoResize.Height;
                        newBoundRect.Right = _formSizeOfBeforeAutoResize.Width + newBoundRect.Left;
                        newBoundRect.Bottom = _originalForm.Height;
                        Marshal.StructureToPtr(newBoundRect, newBound, true);
                        mouseOffset.Width = newBoundRect.Left - cursorLocation.X;
                        mouseOffset.Height = newBoundRect.Top - cursorLocation.Y;
                    }
                }
                _autoReposition = true;
            }
            else
            {
                // Away from all edges, a stretched form leaves auto-resize exactly as at the
                // bottom edge.
                if (_autoResize == true)
                {
                    _autoResize = false;  // FORM真正处于自动隐藏显示状态
                    newBoundRect.Left = newFormLocation.X;
                    newBoundRect.Top = newFormLocation.Y;
                    newBoundRect.Right = _formSizeOfBeforeAutoResize.Width + newBoundRect.Left;
                    newBoundRect.Bottom = _formSizeOfBeforeAutoResize.Height + newBoundRect.Top;
                    Rectangle bckSize = new Rectangle(newBoundRect.Left, newBoundRect.Top, newBoundRect.Right - newBoundRect.Left, newBoundRect.Bottom - newBoundRect.Top);
                    if (bckSize.Contains(cursorLocation) == true)
                    {
                        Marshal.StructureToPtr(newBoundRect, newBound, true);
                    }
                    else
                    {
                        newBoundRect.Left = newFormLocation.X;
                        newBoundRect.Top = _originalForm.Height - _formSizeOfBeforeAutoResize.Height;
                        newBoundRect.Right = _formSizeOfBeforeAutoResize.Width + newBoundRect.Left;
                        newBoundRect.Bottom = _originalForm.Height;
                        Marshal.StructureToPtr(newBoundRect, newBound, true);
                        mouseOffset.Width = newBoundRect.Left - cursorLocation.X;
                        mouseOffset.Height = newBoundRect.Top - cursorLocation.Y;
                    }
                }
                else
                {
                    #region 自动缩放至最小高度（取决于供oplink窗体上下的高度）
                    // Otherwise the proposed rect keeps its position but takes the recorded size.
                    // A saved 300x600 at Left 100, Top 50 gives Right 400 and Bottom 650.
                    if (_formSizeOfBeforeAutoResize.Width != 0 && _formSizeOfBeforeAutoResize.Height != 0)
                    {
                        InnerWin32.RECT newRect = (InnerWin32.RECT)Marshal.PtrToStructure(newBound, typeof(InnerWin32.RECT));
                        newRect.Right = _formSizeOfBeforeAutoResize.Width + newRect.Left;
                        newRect.Bottom = _formSizeOfBeforeAutoResize.Height + newRect.Top;
                        Marshal.StructureToPtr(newRect, newBound, true);
                    }
                    #endregion
                }
                // Left and right set this false and top and bottom set it true, so it reflects
                // only the last message.
                _autoReposition = false;
            }
        }

        private void FormAutoResize2(Rectangle newBound)
        {
            // Called on every WM_SIZING with the final rect. A height that no longer equals the
            // working-area height takes a stretched form out of auto-resize, while a width-only
            // change keeps it there. Either way, the new size becomes the size to restore.
            if (CurrentUser.Configuration.UserSetting.MainWindowSetting.WindowsAnchor == false)
            {
                return;
            }
            Rectangle workingAreaRect = Screen.FromControl(_originalForm).WorkingArea;
            if (_autoResize == true)
            {
                if (newBound.Height != workingAreaRect.Height)// 如果改变了窗体大小，满足用户调整需求
                {
                    _autoResize = false;   // FORM真正处于自动隐藏显示状态
                }
            }
            _formSizeOfBeforeAutoResize.Width = newBound.Width;
            _formSizeOfBeforeAutoResize.Height = newBound.Height;
        }
        // 窗体的自动缩放问题

        private Point _prevMousePos;
        private Size _prevMaxSize;
        private Size _prevMinSize;

        private Form _FormToStick;

        /// <summary>
        /// Setter only. The target's bounds are read on each message, so moving that form between
        /// drags is picked up, and null turns off form-to-form snapping.
        /// </summary>
        public Form FormToStick { set { _FormToStick = value; } }

        /// <summary>
        /// Each side is tested on its own, so two adjacent sides can combine in the returned flags.
        /// When both sides on one axis are in range, the later test wins: right over left, bottom
        /// over top. Example: Left 15 gives X 0, and Right 1905 against 1920 with width 300 gives X
        /// 1620. An axis with no snap keeps its original coordinate.
        /// </summary>
        private StickedPosition CanStick(Rectangle formRect, Rectangle scrnRect, ref Point stickedLocation)
        {
            stickedLocation = formRect.Location;

            StickedPosition stickedSides = StickedPosition.Sticked_None;

            if (Math.Abs(formRect.Left - scrnRect.Left) <= StickGap)
            {
                stickedLocation.X = scrnRect.Left;
                stickedSides |= StickedPosition.Sticked_Left;
            }
            if (Math.Abs(formRect.Right - scrnRect.Right) <= StickGap)
            {
                stickedLocation.X = scrnRect.Right - formRect.Width;
                stickedSides |= StickedPosition.Sticked_Right;
            }
            if (Math.Abs(formRect.Top - scrnRect.Top) <= StickGap)
            {
                stickedLocation.Y = scrnRect.Top;
                stickedSides |= StickedPosition.Sticked_Top;
            }
            if (Math.Abs(formRect.Bottom - scrnRect.Bottom) <= StickGap)
            {
                stickedLocation.Y = scrnRect.Bottom - formRect.Height;
                stickedSides |= StickedPosition.Sticked_Bottom;
            }
            return stickedSides;
        }

        /// <summary>
        /// Pulls this form's outer edges onto the facing edges of the target: right to its left,
        /// left to its right, bottom to its top, top to its bottom. Every hit reports only
        /// Sticked_Form, so callers can't tell which side snapped. Only the distance along one axis
        /// is compared; the other axis is not checked for overlap.
        /// </summary>
        private StickedPosition CanStickForm(Rectangle formRect, Rectangle targetFormRect, ref Point stickedLoaction)
        {
            stickedLoaction = formRect.Location;

            StickedPosition stickedSides = StickedPosition.Sticked_None;
            if (Math.Abs(formRect.Right - targetFormRect.Left) <= StickGap)
            {
                stickedLoaction.X = targetFormRect.Left - formRect.Width;
                stickedSides |= StickedPosition.Sticked_Form;
            }
            if (Math.Abs(formRect.Left - targetFormRect.Right) <= StickGap)
            {
                stickedLoaction.X = targetFormRect.Right;
                stickedSides |= StickedPosition.Sticked_Form;
            }
            if (Math.Abs(formRect.Bottom - targetFormRect.Top) <= StickGap)
            {
                stickedLoaction.Y = targetFormRect.Top - formRect.Height;
                stickedSides |= StickedPosition.Sticked_Form;
            }
            if (Math.Abs(formRect.Top - targetFormRect.Bottom) <= StickGap)
            {
                stickedLoaction.Y = targetFormRect.Bottom;
                stickedSides |= StickedPosition.Sticked_Form;
            }
            return stickedSides;
        }

        /// <summary>
        /// Reports whether the edge named by the WMSZ code should snap, returning the snapped rect
        /// in stickedRect. Only left, top, right, bottom and bottom-right are handled; any other
        /// edge code returns false. While size_sticked, curRect (which is _rcResizeCur) advances by
        /// the cursor movement since the last message, and _prevMousePos is updated.
        /// </summary>
        private bool ResizeTriger(ref Rectangle curRect, int edge, ref Rectangle stickedRect)
        {
            Rectangle scrnRect = Screen.PrimaryScreen.WorkingArea;
            // Only read when _FormToStick is set, since every use is guarded by that check.
            Rectangle SrptFormRect = new Rectangle(0, 0, StickGap, StickGap);
            if(_FormToStick != null)
            {
                SrptFormRect = _FormToStick.Bounds;
            }
            Point mousePos = Control.MousePosition;
            bool bChanged = false;

            if (edge == InnerWin32.WMSZ_LEFT)
            {
                if (size_sticked)
                {
                    // Example with StickGap 20: the left edge is stuck at 0 with a virtual Left of
                    // 12. The cursor moves right by 10, the virtual Left becomes 22, beyond the
                    // gap, so false is returned and the snap releases.
                    curRect = Rectangle.FromLTRB(mousePos.X - _prevMousePos.X + curRect.Left, curRect.Top, curRect.Right, curRect.Bottom);
                    _prevMousePos = mousePos;
                }

                // The screen edge is tested before the other form's facing edge, so it wins when
                // both are in range.
                if (Math.Abs(curRect.Left - scrnRect.Left) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(scrnRect.Left, curRect.Top, curRect.Right, curRect.Bottom);
                    bChanged = true;
                }
                else if (_FormToStick != null && Math.Abs(curRect.Left - SrptFormRect.Right) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(SrptFormRect.Right, curRect.Top, curRect.Right, curRect.Bottom);
                    bChanged = true;
                }
            }

            if (edge == InnerWin32.WMSZ_TOP)
            {
                if (size_sticked)
                {
                    curRect = Rectangle.FromLTRB(curRect.Left, mousePos.Y - _prevMousePos.Y + curRect.Top, curRect.Right, curRect.Bottom);
                    _prevMousePos = mousePos;
                }

                if (Math.Abs(curRect.Top - scrnRect.Top) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, scrnRect.Top, curRect.Right, curRect.Bottom);
                    bChanged = true;
                }
                else if (_FormToStick != null && Math.Abs(curRect.Top - SrptFormRect.Bottom) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, SrptFormRect.Bottom, curRect.Right, curRect.Bottom);
                    bChanged = true;
                }
            }

            if (edge == InnerWin32.WMSZ_RIGHT)
            {
                if (size_sticked)
                {
                    curRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, mousePos.X - _prevMousePos.X + curRect.Right, curRect.Bottom);
                    _prevMousePos = mousePos;
                }

                if (Math.Abs(curRect.Right - scrnRect.Right) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, scrnRect.Right, curRect.Bottom);
                    bChanged = true;
                }
                else if (_FormToStick != null && Math.Abs(curRect.Right - SrptFormRect.Left) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, SrptFormRect.Left, curRect.Bottom);
                    bChanged = true;
                }
            }

            if (edge == InnerWin32.WMSZ_BOTTOM)
            {
                if (size_sticked)
                {
                    curRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, curRect.Right, mousePos.Y - _prevMousePos.Y + curRect.Bottom);
                    _prevMousePos = mousePos;
                }

                if (Math.Abs(curRect.Bottom - scrnRect.Bottom) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, curRect.Right, scrnRect.Bottom);
                    bChanged = true;
                }
                else if (_FormToStick != null && Math.Abs(curRect.Bottom - SrptFormRect.Top) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, curRect.Right, SrptFormRect.Top);
                    bChanged = true;
                }
            }

            if (edge == InnerWin32.WMSZ_BOTTOMRIGHT)
            {
                if (size_sticked)
                {
                    curRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, mousePos.X - _prevMousePos.X + curRect.Right, mousePos.Y - _prevMousePos.Y + curRect.Bottom);
                    _prevMousePos = mousePos;
                }

                // Bottom and right are tested separately, so both can snap in one message. The
                // screen branches grow the copied rect by the distance to the edge, for example
                // Bottom 1030 against 1040 adds 10 to Height.
                stickedRect = curRect;

                if (Math.Abs(curRect.Bottom - scrnRect.Bottom) <= StickGap)
                {
                    stickedRect.Height += scrnRect.Bottom - curRect.Bottom;
                    bChanged = true;
                }
                else if (_FormToStick != null && Math.Abs(curRect.Bottom - SrptFormRect.Top) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, curRect.Right, SrptFormRect.Top);
                    bChanged = true;
                }

                bool bSReChange = false;

                if (Math.Abs(curRect.Right - scrnRect.Right) <= StickGap)
                {
                    stickedRect.Width += scrnRect.Right - curRect.Right;
                    bSReChange = true;
                }
                else if (_FormToStick != null && Math.Abs(curRect.Right - SrptFormRect.Left) <= StickGap)
                {
                    stickedRect = Rectangle.FromLTRB(curRect.Left, curRect.Top, SrptFormRect.Left, curRect.Bottom);
                    bSReChange = true;
                }
                // Snapped if either edge snapped.
                bChanged |= bSReChange;
            }
            return bChanged;
        }
    }
    #endregion
}
