/*
 * Routes one host Control's size, paint, mouse and dispose events to the windowless children held
 * in a WndlessControlCollection. Hit-testing walks the collection from first to last and takes the
 * first visible, enabled child under the pointer. Painting walks it from last to first, so the
 * earlier of two overlapping children is drawn on top and also wins the hit-test. One pressed
 * child and one hovered child are tracked and notified as they change. On resize, children are
 * moved and stretched from their Anchor flags, using the host size remembered from the previous
 * resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace Zenmevio.Client.Pc.WndlessControls
{
    class WndlessContainerEngine
    {
        /// <summary>
        /// Child that took the last left-button press; while it is set, hover tracking in
        /// host_MouseMove is frozen.
        /// </summary>
        private WndlessControl _downCtrl;
        private WndlessControl _hoverCtrl;
        private WndlessControlCollection _col;
        /// <summary>
        /// Host size at the last layout pass; each resize measures its delta against this value.
        /// </summary>
        private Size _szOld;

        public WndlessContainerEngine(WndlessControlCollection col)
        {
            if (col == null)
            {
                throw new ArgumentNullException("col");
            }
            _col = col;
            // host_Disposed removes each of these subscriptions again with delegates built from
            // the same methods, which delegate equality matches.
            col.OwnerControl.SizeChanged += new EventHandler(host_SizeChanged);
            col.OwnerControl.Paint += new PaintEventHandler(host_Paint);
            col.OwnerControl.MouseDown += new MouseEventHandler(host_MouseDown);
            col.OwnerControl.MouseUp += new MouseEventHandler(host_MouseUp);
            col.OwnerControl.MouseClick += new MouseEventHandler(host_MouseClick);
            col.OwnerControl.MouseMove += new MouseEventHandler(host_MouseMove);
            col.OwnerControl.Disposed += new EventHandler(host_Disposed);
            col.OwnerControl.MouseLeave += new EventHandler(host_MouseLeave);

            // Taken at construction, so the first SizeChanged computes its delta from the size the
            // host had when the engine was created.
            _szOld = col.OwnerControl.Size;
        }

        /// <summary>
        /// 当前Click的控件
        /// </summary>
        private WndlessControl DownControl
        {
            get
            {
                return _downCtrl;
            }
            set
            {
                // The pressed flag is cleared on the old child before it is set on the new one;
                // assigning the same child clears the flag and then sets it again.
                if (_downCtrl != null)
                {
                    _downCtrl.SetIsDown(false);
                }
                _downCtrl = value;
                if (_downCtrl != null)
                {
                    _downCtrl.SetIsDown(true);
                }
            }
        }

        /// <summary>
        /// 当前Hover的控件
        /// </summary>
        private WndlessControl HoverControl
        {
            get
            {
                return _hoverCtrl;
            }
            set
            {
                // On a change, the old child gets leave and loses its hover flag, then the new
                // child gets enter and hover and gains the flag; assigning null runs only the
                // leave half.
                if (_hoverCtrl != null)
                {
                    _hoverCtrl.InnerDoMouseLeave(EventArgs.Empty);
                    _hoverCtrl.SetIsHover(false);
                }
                _hoverCtrl = value;
                if (_hoverCtrl != null)
                {
                    _hoverCtrl.InnerDoMouseEnter(EventArgs.Empty);
                    _hoverCtrl.InnerDoMouseHover(EventArgs.Empty);
                    _hoverCtrl.SetIsHover(true);
                }
            }
        }

        private void host_MouseLeave(object sender, EventArgs e)
        {
            // The pointer has left the host entirely, so no child can stay hovered.
            this.HoverControl = null;
        }

        private void host_Disposed(object sender, EventArgs e)
        {
            _col.OwnerControl.SizeChanged -= new EventHandler(host_SizeChanged);
            _col.OwnerControl.Paint -= new PaintEventHandler(host_Paint);
            _col.OwnerControl.MouseDown -= new MouseEventHandler(host_MouseDown);
            _col.OwnerControl.MouseUp -= new MouseEventHandler(host_MouseUp);
            _col.OwnerControl.MouseClick -= new MouseEventHandler(host_MouseClick);
            _col.OwnerControl.MouseMove -= new MouseEventHandler(host_MouseMove);
            _col.OwnerControl.Disposed -= new EventHandler(host_Disposed);
            _col.OwnerControl.MouseLeave -= new EventHandler(host_MouseLeave);

            // Disposing the host disposes every child in the collection as well.
            foreach (WndlessControl child in _col)
            {
                child.Dispose();
            }
        }

        private void host_MouseMove(object sender, MouseEventArgs e)
        {
            // While a child is pressed, the hovered child and the cursor stay as they are until
            // mouse-up.
            if (this.DownControl != null)
            {
                return;
            }

            foreach (WndlessControl child in _col)
            {
                if (child.Visible && child.Enabled && child.InnerHitTest(e.Location))
                {
                    // The child under the pointer gets every move, but enter and hover
                    // notifications and the host cursor switch to the child's Cursor only when the
                    // hovered child changes.
                    child.InnerDoMouseMove(e);
                    if (this.HoverControl != child)
                    {
                        this.HoverControl = child;
                        Cursor cursor = child.Cursor;
                        _col.OwnerControl.Cursor = cursor;
                    }
                    return;
                }
            }
            // No child was hit, so hover is cleared and the default cursor is restored.
            this.HoverControl = null;
            _col.OwnerControl.Cursor = Cursors.Default;
        }

        private void host_MouseDown(object sender, MouseEventArgs e)
        {
            foreach (WndlessControl child in _col)
            {
                // Only a left press captures a child; any other button, or a left press that
                // misses every child, clears DownControl.
                if (e.Button == MouseButtons.Left && child.Visible && child.Enabled && child.InnerHitTest(e.Location))
                {
                    this.DownControl = child;
                    return;
                }
            }

            DownControl = null;
        }

        private void host_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing any button clears the pressed child, which lets hover tracking resume on
            // the next move.
            this.DownControl = null;
        }

        private void host_MouseClick(object sender, MouseEventArgs e)
        {
            // The click goes to the first child under the click point, which need not be the child
            // that was pressed.
            foreach (WndlessControl child in _col)
            {
                if (child.Visible && child.Enabled && child.InnerHitTest(e.Location))
                {
                    child.InnerDoMouseClick(e);
                    return;
                }
            }
        }

        //note这个过程是从左向右绘制；当遇到图片重叠，会有问题；
        //解决方法是逆序绘制。正序addchild
        private void host_Paint(object sender, PaintEventArgs e)
        {
            // Drawing from the last child to the first leaves the first-added child on top, in
            // line with hit-testing, which also picks the first match; add overlapping children
            // front-most first.
            int i = _col.Count;
            while (--i >= 0) //逆序绘制
            {
                if (_col[i].Visible)
                {
                    try
                    {
                        // A child whose drawing throws is written to Trace and skipped, so the
                        // remaining children still paint.
                        _col[i].InnerDraw(e);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                }
            }
        }

        private void host_SizeChanged(object sender, EventArgs e)
        {
            // Suspending gathers the repaint areas from every SetBounds call into one union; the
            // finally block flushes it even if layout throws.
            _col.SuspendInvalidate();
            try
            {
                AnchorStyles _anchor;
                int new_x;
                int new_cx;
                int new_y;
                int new_cy;

                foreach (WndlessControl child in _col)
                {
                    // Per axis: anchored to the near side only keeps position and size; both sides
                    // keeps position and grows the size by the delta; far side only moves by the
                    // delta; neither moves by half the delta. For example, if the host widens from
                    // 100 to 140 (delta 40), a child at Left 10 moves to 30 with no Left/Right
                    // flag, to 50 with Right only, and grows 40 wider with Left|Right.
                    _anchor = child.Anchor;

                    // 计算控件marker点新位置
                    if ((_anchor & AnchorStyles.Left) == 0)
                    {
                        if ((_anchor & AnchorStyles.Right) == 0)
                        {
                            new_x = (child.Left) + (((_col.OwnerControl.Size.Width) - (_szOld.Width)) / 2);
                        }
                        else
                        {
                            new_x = (child.Left) + ((_col.OwnerControl.Size.Width) - (_szOld.Width));
                        }
                        new_cx = child.Width;
                    }
                    else
                    {
                        new_x = child.Left;
                        if ((_anchor & AnchorStyles.Right) == 0)
                        {
                            new_cx = child.Width;
                        }
                        else
                        {
                            new_cx = (child.Width) + ((_col.OwnerControl.Size.Width) - (_szOld.Width));
                        }
                    }

                    if ((_anchor & AnchorStyles.Top) == 0)
                    {
                        if ((_anchor & AnchorStyles.Bottom) == 0)
                        {
                            new_y = (child.Top) + (((_col.OwnerControl.Size.Height) - (_szOld.Height)) / 2);
                        }
                        else
                        {
                            new_y = (child.Top) + ((_col.OwnerControl.Size.Height) - (_szOld.Height));
                        }
                        new_cy = child.Height;
                    }
                    else
                    {
                        new_y = child.Top;
                        if ((_anchor & AnchorStyles.Bottom) == 0)
                        {
                            new_cy = child.Height;
                        }
                        else
                        {
                            new_cy = (child.Height) + ((_col.OwnerControl.Size.Height) - (_szOld.Height));
                        }
                    }

                    child.SetBounds(new_x, new_y, new_cx, new_cy, BoundsSpecified.All);
                }
                // The new size is remembered so that the next resize applies only its own change.
                _szOld = _col.OwnerControl.Size;
            }
            finally
            {
                _col.ResumeInvalidate();
            }
        }
    }
}
