using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// container panel to contain elements in it.
    /// it manage the elements in it's own element mgr.
    /// when this panel receive command from form, it will send it's one.
    /// </summary>
    public class ElementContainerPanel : ElementPanel
    {
        private ElementsManager _mgr;
        public ElementsManager ElementMgr
        {
            get
            {
                return _mgr;
            }
        }

        public ElementContainerPanel()
        {
        }

        /// <summary>
        /// create a new container panel. 
        /// create a new container panel. we should set form so that we can refresh it
        /// </summary>
        /// <param name="form"></param>
        public ElementContainerPanel(EForm form)
        {
            // Without HandleMouse the panel does not take part in mouse dispatch, so the contained
            // elements would never see clicks or hover.
            HandleMouse = true;
            // Only the form constructor creates the manager. A panel built with the parameterless
            // constructor has a null ElementMgr, which every handler below checks for.
            _mgr = new ElementsManager(form);
        }

        #region event handle

        /// <summary>
        /// paint the background of the container.
        /// add paint the elements in it's own element managers to graphics.
        /// </summary>
        /// <param name="e"></param>
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // When the manager is hidden only the panel background is drawn, so hiding the
            // children needs no extra work here.
            if (ElementMgr != null && ElementMgr.Visible) 
            {
                ElementMgr.OnPaint(e);
            }
        }

        /// <summary>
        /// when this panel is sizechanged,we should change the managed elements size and location.
        /// we do it throw element mgr OnSizeChanged
        /// </summary>
        /// <param name="w">width of parent form</param>
        /// <param name="h">height of parent form</param>
        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);
            // Children are laid out from this panel's own size, which the base call has just
            // updated, not from the form size passed in.
            if (ElementMgr != null)
                ElementMgr.OnSizeChanged(_size.Width, _size.Height); 
        }

        /// <summary>
        /// when MouseMove received, transfer it to element mgr.
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        public virtual void OnMouseMove(MouseEventArgs e)
        {
            // This hides the base member instead of overriding it, so it runs only when the call
            // is made through an ElementContainerPanel reference.
            if (ElementMgr != null)
                ElementMgr.OnMouseMove(e);
        }

        /// <summary>
        /// MouseDown come, transfer to mgr to handle it.
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        public override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (ElementMgr != null)
                ElementMgr.OnMouseDown(e);
        }

        /// <summary>
        /// when mouse up, transfer it to element manager
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        public override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (ElementMgr != null)
                ElementMgr.OnMouseUp(e);
        }

        /// <summary>
        /// when mouse leave this pane lbutton,transfer message.
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (ElementMgr != null)
                ElementMgr.OnMouseLeave(e);
        }

        /// <summary>
        /// when mouse button clicked, transfer it to element manager.
        /// it will dispatch it to the element need to handle it
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (ElementMgr != null)
                ElementMgr.OnMouseClick(e);
        }
        #endregion
    }

}
