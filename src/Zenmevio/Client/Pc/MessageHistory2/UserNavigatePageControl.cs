/*
 * Implements a WinForms paging bar with four image buttons and an editable page number box between
 * two labels. Button clicks and the box's text and key events are re-raised as public events
 * through snapshot invokers, and the control never changes pages by itself. The owner sets
 * PerPageMessageNumber first. Setting MessageCount derives MaxPage and writes it into the box.
 * Setting CurrentPage then rewrites the box with the current page, refreshes the "/N页" label and
 * recomputes which buttons are enabled. Private properties keep cached fields and the matching
 * control text or Enabled state in step.
 */
namespace Zenmevio.Client.Pc.MessageHistory2
{
    using Zenmevio.Client.Pc;
    using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Pc.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Paging bar that only reports user actions through its events. The owner decides which page
    /// to load, then feeds the result back through MessageCount and CurrentPage.
    /// </summary>
    public class UserNavigatePageControl : UserControl
    {
        /// <summary>
        /// Created first in InitializeComponent so the page box and tooltip can register on it.
        /// Dispose checks it for null because it is unset until then.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private UButton btnDownPage;
        private UButton btnLastPage;
        private UButton btnUpPage;
        /// <summary>
        /// The only input the control has. Its TextChanged, KeyDown and KeyPress are re-raised as
        /// the BoxPage* events, with the box as sender.
        /// </summary>
        private UserTextBoxComponent tboxPage;
        private UButton btnFirstPage;
        private Label labStringPage;
        private Label labString;
        /// <summary>
        /// Shows the total page count. Its design-time text is replaced on each CurrentPage
        /// assignment.
        /// </summary>
        private Label labelCountPage;
        private ToolTip toolTip;
        private const string CStrCountPage = "/{0}页";
        /// <summary>
        /// Pages are 1-based, and CurrentPage starts on the first page.
        /// </summary>
        private int intCurrentPage = 1;
        /// <summary>
        /// Default page size. It must stay positive because it is a divisor in MessageCount.
        /// </summary>
        private int intPerPageMessageNumber = 30;
        /// <summary>
        /// Backing cache for TboxPageTextValue. The getter refreshes it from the box, so between
        /// reads it can lag behind what the user typed.
        /// </summary>
        private string tboxPageTextValue;
        private string labPageCountValue;
        /// <summary>
        /// These flags mirror Enabled as written by the private setters. They start false while the
        /// controls start enabled, so they match the controls only once the setters have run.
        /// </summary>
        private bool tboxPageEnable;
        private bool btnLastPageEnable;
        private bool btnFirstPageEnable;
        private bool btnUpPageEnable;
        private bool btnDownPageEnable;
        /// <summary>
        /// Stored as given, with no range check. In the MaxPage formula any value below 2,
        /// negatives included, counts as one page.
        /// </summary>
        private int intMsgCount;
        /// <summary>
        /// Written only through the MaxPage setter, either from MessageCount or by the owner
        /// directly.
        /// </summary>
        private int intMaxPage;
        /// <summary>
        /// Backing delegates for the public events. Each is null while it has no subscribers, and
        /// the private handlers read them to raise the events.
        /// </summary>
        private EventHandler firstPageClick;
        private EventHandler upPageClick;
        private EventHandler downPageClick;
        private EventHandler lastPageClick;
        private EventHandler boxPageTextChanged;
        private KeyEventHandler boxPageKeyDown;
        private KeyPressEventHandler boxPageKeyPress;

        /// <summary>
        /// Lock-free add. If another thread changes the field between the read and CompareExchange,
        /// the loop retries with the newer list, so no subscriber is lost. Every event accessor
        /// below follows the same pattern.
        /// </summary>
        public event EventHandler FirstPageClick
        {
            add
            {
                EventHandler seen;
                // Starting snapshot. After a failed exchange, the value CompareExchange returns
                // becomes the base for the next attempt.
                EventHandler firstPageClick = this.firstPageClick;
                do
                {
                    seen = firstPageClick;
                    // Combine builds a new invocation list and leaves seen as it was, so a thread
                    // invoking the old list still sees a complete one.
                    EventHandler updated = (EventHandler)Delegate.Combine(seen, value);
                    // Stores updated only if the field still equals seen, and returns the field's
                    // prior value either way. A result equal to seen means the store happened and
                    // the loop ends.
                    firstPageClick = Interlocked.CompareExchange<EventHandler>(ref this.firstPageClick, updated, seen);
                }
                while (firstPageClick != seen);
            }
            // Same retry loop for removal. Removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                EventHandler seen;
                EventHandler firstPageClick = this.firstPageClick;
                do
                {
                    seen = firstPageClick;
                    EventHandler updated = (EventHandler)Delegate.Remove(seen, value);
                    firstPageClick = Interlocked.CompareExchange<EventHandler>(ref this.firstPageClick, updated, seen);
                }
                while (firstPageClick != seen);
            }
        }

        /// <summary>
        /// Raised by the up-page button. The owner decides which page that means and reports it
        /// back through CurrentPage.
        /// </summary>
        public event EventHandler UpPageClick
        {
            add
            {
                EventHandler seen;
                EventHandler upPageClick = this.upPageClick;
                do
                {
                    seen = upPageClick;
                    EventHandler updated = (EventHandler)Delegate.Combine(seen, value);
                    upPageClick = Interlocked.CompareExchange<EventHandler>(ref this.upPageClick, updated, seen);
                }
                while (upPageClick != seen);
            }
            remove
            {
                EventHandler seen;
                EventHandler upPageClick = this.upPageClick;
                do
                {
                    seen = upPageClick;
                    EventHandler updated = (EventHandler)Delegate.Remove(seen, value);
                    upPageClick = Interlocked.CompareExchange<EventHandler>(ref this.upPageClick, updated, seen);
                }
                while (upPageClick != seen);
            }
        }

        public event EventHandler DownPageClick
        {
            add
            {
                EventHandler seen;
                EventHandler downPageClick = this.downPageClick;
                do
                {
                    seen = downPageClick;
                    EventHandler updated = (EventHandler)Delegate.Combine(seen, value);
                    downPageClick = Interlocked.CompareExchange<EventHandler>(ref this.downPageClick, updated, seen);
                }
                while (downPageClick != seen);
            }
            remove
            {
                EventHandler seen;
                EventHandler downPageClick = this.downPageClick;
                do
                {
                    seen = downPageClick;
                    EventHandler updated = (EventHandler)Delegate.Remove(seen, value);
                    downPageClick = Interlocked.CompareExchange<EventHandler>(ref this.downPageClick, updated, seen);
                }
                while (downPageClick != seen);
            }
        }

        public event EventHandler LastPageClick
        {
            add
            {
                EventHandler seen;
                EventHandler lastPageClick = this.lastPageClick;
                do
                {
                    seen = lastPageClick;
                    EventHandler updated = (EventHandler)Delegate.Combine(seen, value);
                    lastPageClick = Interlocked.CompareExchange<EventHandler>(ref this.lastPageClick, updated, seen);
                }
                while (lastPageClick != seen);
            }
            remove
            {
                EventHandler seen;
                EventHandler lastPageClick = this.lastPageClick;
                do
                {
                    seen = lastPageClick;
                    EventHandler updated = (EventHandler)Delegate.Remove(seen, value);
                    lastPageClick = Interlocked.CompareExchange<EventHandler>(ref this.lastPageClick, updated, seen);
                }
                while (lastPageClick != seen);
            }
        }

        /// <summary>
        /// Fires for typing and also for programmatic text sets from MaxPage and CurrentPage. One
        /// MessageCount then CurrentPage update can therefore raise it twice.
        /// </summary>
        public event EventHandler BoxPageTextChanged
        {
            add
            {
                EventHandler seen;
                EventHandler boxPageTextChanged = this.boxPageTextChanged;
                do
                {
                    seen = boxPageTextChanged;
                    EventHandler updated = (EventHandler)Delegate.Combine(seen, value);
                    boxPageTextChanged = Interlocked.CompareExchange<EventHandler>(ref this.boxPageTextChanged, updated, seen);
                }
                while (boxPageTextChanged != seen);
            }
            remove
            {
                EventHandler seen;
                EventHandler boxPageTextChanged = this.boxPageTextChanged;
                do
                {
                    seen = boxPageTextChanged;
                    EventHandler updated = (EventHandler)Delegate.Remove(seen, value);
                    boxPageTextChanged = Interlocked.CompareExchange<EventHandler>(ref this.boxPageTextChanged, updated, seen);
                }
                while (boxPageTextChanged != seen);
            }
        }

        /// <summary>
        /// Subscribers receive the box's own KeyEventArgs, so setting Handled or SuppressKeyPress
        /// in a handler affects the box itself.
        /// </summary>
        public event KeyEventHandler BoxPageKeyDown
        {
            add
            {
                KeyEventHandler seen;
                KeyEventHandler boxPageKeyDown = this.boxPageKeyDown;
                do
                {
                    seen = boxPageKeyDown;
                    KeyEventHandler updated = (KeyEventHandler)Delegate.Combine(seen, value);
                    boxPageKeyDown = Interlocked.CompareExchange<KeyEventHandler>(ref this.boxPageKeyDown, updated, seen);
                }
                while (boxPageKeyDown != seen);
            }
            remove
            {
                KeyEventHandler seen;
                KeyEventHandler boxPageKeyDown = this.boxPageKeyDown;
                do
                {
                    seen = boxPageKeyDown;
                    KeyEventHandler updated = (KeyEventHandler)Delegate.Remove(seen, value);
                    boxPageKeyDown = Interlocked.CompareExchange<KeyEventHandler>(ref this.boxPageKeyDown, updated, seen);
                }
                while (boxPageKeyDown != seen);
            }
        }

        public event KeyPressEventHandler BoxPageKeyPress
        {
            add
            {
                KeyPressEventHandler seen;
                KeyPressEventHandler boxPageKeyPress = this.boxPageKeyPress;
                do
                {
                    seen = boxPageKeyPress;
                    KeyPressEventHandler updated = (KeyPressEventHandler)Delegate.Combine(seen, value);
                    boxPageKeyPress = Interlocked.CompareExchange<KeyPressEventHandler>(ref this.boxPageKeyPress, updated, seen);
                }
                while (boxPageKeyPress != seen);
            }
            remove
            {
                KeyPressEventHandler seen;
                KeyPressEventHandler boxPageKeyPress = this.boxPageKeyPress;
                do
                {
                    seen = boxPageKeyPress;
                    KeyPressEventHandler updated = (KeyPressEventHandler)Delegate.Remove(seen, value);
                    boxPageKeyPress = Interlocked.CompareExchange<KeyPressEventHandler>(ref this.boxPageKeyPress, updated, seen);
                }
                while (boxPageKeyPress != seen);
            }
        }

        /// <summary>
        /// The page box starts empty and all buttons start enabled. They take their real state only
        /// once the owner assigns MessageCount and CurrentPage.
        /// </summary>
        public UserNavigatePageControl()
        {
            this.InitializeComponent();
        }

        private void btnDownPage_Click(object sender, EventArgs e)
        {
            // The field is read once and passed in, so DoClick checks and invokes one snapshot.
            // The sender is the clicked button, not this control.
            this.DoClick(this.downPageClick, sender, e);
        }

        private void btnFirstPage_Click(object sender, EventArgs e)
        {
            this.DoClick(this.firstPageClick, sender, e);
        }

        private void btnLastPage_Click(object sender, EventArgs e)
        {
            this.DoClick(this.lastPageClick, sender, e);
        }

        private void btnUpPage_Click(object sender, EventArgs e)
        {
            this.DoClick(this.upPageClick, sender, e);
        }

        /// <summary>
        /// The delegate is passed in as a snapshot, so the null check and the call see the same
        /// list. With no subscribers, nothing happens. This is also used for the text-changed
        /// event, not just button clicks.
        /// </summary>
        private void DoClick(EventHandler eventObj, object sender, EventArgs e)
        {
            if (eventObj != null)
            {
                eventObj(sender, e);
            }
        }

        /// <summary>
        /// components owns the tooltip and the page box, so they are released with this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // Runs in both paths. With disposing true, the base control also disposes the children
            // added to Controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout for the page number box, its labels and the four image buttons. Images come from
        /// the control's resources, and the tooltips are registered on the shared components
        /// container.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserNavigatePageControl));
            this.tboxPage = new UserTextBoxComponent(this.components);
            this.labStringPage = new System.Windows.Forms.Label();
            this.labString = new System.Windows.Forms.Label();
            this.labelCountPage = new System.Windows.Forms.Label();
            this.btnFirstPage = new Zenmevio.Client.Pc.Controls.UButton();
            this.btnUpPage = new Zenmevio.Client.Pc.Controls.UButton();
            this.btnLastPage = new Zenmevio.Client.Pc.Controls.UButton();
            this.btnDownPage = new Zenmevio.Client.Pc.Controls.UButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            base.SuspendLayout();
            this.tboxPage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tboxPage.Location = new System.Drawing.Point(0x4e, 0x12);
            this.tboxPage.Name = "tboxPage";
            this.tboxPage.Size = new System.Drawing.Size(0x45, 14);
            this.tboxPage.TabIndex = 0x19;
            this.tboxPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tboxPage.TextChanged += new System.EventHandler(this.tboxPage_TextChanged);
            this.tboxPage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tboxPage_KeyDown);
            this.tboxPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tboxPage_KeyPress);
            this.labStringPage.AutoSize = true;
            this.labStringPage.Location = new System.Drawing.Point(0x94, 0x13);
            this.labStringPage.Name = "labStringPage";
            this.labStringPage.Size = new System.Drawing.Size(0x11, 12);
            this.labStringPage.TabIndex = 0x16;
            this.labStringPage.Text = "页";
            this.labString.AutoSize = true;
            this.labString.Location = new System.Drawing.Point(0x3d, 0x13);
            this.labString.Name = "labString";
            this.labString.Size = new System.Drawing.Size(0x11, 12);
            this.labString.TabIndex = 0x17;
            this.labString.Text = "第";
            this.labelCountPage.AutoSize = true;
            this.labelCountPage.Location = new System.Drawing.Point(0xa5, 0x13);
            this.labelCountPage.Name = "labelCountPage";
            this.labelCountPage.Size = new System.Drawing.Size(0x17, 12);
            this.labelCountPage.TabIndex = 0x18;
            this.labelCountPage.Text = "/67";
            this.btnFirstPage.BackColor = System.Drawing.Color.Transparent;
            this.btnFirstPage.BackgroundImage = (System.Drawing.Image) resources.GetObject("btnFirstPage.BackgroundImage");
            this.btnFirstPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnFirstPage.DisabledBackgroundImage = (System.Drawing.Image) resources.GetObject("btnFirstPage.DisabledBackgroundImage");
            this.btnFirstPage.FlatAppearance.BorderSize = 0;
            this.btnFirstPage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFirstPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
            this.btnFirstPage.HoverBackgroundImage = (System.Drawing.Image) resources.GetObject("btnFirstPage.HoverBackgroundImage");
            this.btnFirstPage.Location = new System.Drawing.Point(10, 8);
            this.btnFirstPage.Name = "btnFirstPage";
            this.btnFirstPage.NormalBackgroundImage = (System.Drawing.Image) resources.GetObject("btnFirstPage.NormalBackgroundImage");
            this.btnFirstPage.PushedBackgroundImage = (System.Drawing.Image) resources.GetObject("btnFirstPage.PushedBackgroundImage");
            this.btnFirstPage.Size = new System.Drawing.Size(20, 0x23);
            this.btnFirstPage.TabIndex = 3;
            this.btnFirstPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.btnFirstPage, "首页");
            this.btnFirstPage.UseVisualStyleBackColor = false;
            this.btnFirstPage.Click += new System.EventHandler(this.btnFirstPage_Click);
            this.btnUpPage.BackColor = System.Drawing.Color.Transparent;
            this.btnUpPage.BackgroundImage = (System.Drawing.Image) resources.GetObject("btnUpPage.BackgroundImage");
            this.btnUpPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnUpPage.DisabledBackgroundImage = (System.Drawing.Image) resources.GetObject("btnUpPage.DisabledBackgroundImage");
            this.btnUpPage.FlatAppearance.BorderSize = 0;
            this.btnUpPage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
            this.btnUpPage.HoverBackgroundImage = (System.Drawing.Image) resources.GetObject("btnUpPage.HoverBackgroundImage");
            this.btnUpPage.Location = new System.Drawing.Point(0x25, 8);
            this.btnUpPage.Name = "btnUpPage";
            this.btnUpPage.NormalBackgroundImage = (System.Drawing.Image) resources.GetObject("btnUpPage.NormalBackgroundImage");
            this.btnUpPage.PushedBackgroundImage = (System.Drawing.Image) resources.GetObject("btnUpPage.PushedBackgroundImage");
            this.btnUpPage.Size = new System.Drawing.Size(20, 0x23);
            this.btnUpPage.TabIndex = 3;
            this.btnUpPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.btnUpPage, "上一页");
            this.btnUpPage.UseVisualStyleBackColor = false;
            this.btnUpPage.Click += new System.EventHandler(this.btnUpPage_Click);
            this.btnLastPage.BackColor = System.Drawing.Color.Transparent;
            this.btnLastPage.BackgroundImage = (System.Drawing.Image) resources.GetObject("btnLastPage.BackgroundImage");
            this.btnLastPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnLastPage.DisabledBackgroundImage = (System.Drawing.Image) resources.GetObject("btnLastPage.DisabledBackgroundImage");
            this.btnLastPage.FlatAppearance.BorderSize = 0;
            this.btnLastPage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLastPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
            this.btnLastPage.HoverBackgroundImage = (System.Drawing.Image) resources.GetObject("btnLastPage.HoverBackgroundImage");
            this.btnLastPage.Location = new System.Drawing.Point(0xea, 8);
            this.btnLastPage.Name = "btnLastPage";
            this.btnLastPage.NormalBackgroundImage = (System.Drawing.Image) resources.GetObject("btnLastPage.NormalBackgroundImage");
            this.btnLastPage.PushedBackgroundImage = (System.Drawing.Image) resources.GetObject("btnLastPage.PushedBackgroundImage");
            this.btnLastPage.Size = new System.Drawing.Size(20, 0x23);
            this.btnLastPage.TabIndex = 3;
            this.btnLastPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.btnLastPage, "末页");
            this.btnLastPage.UseVisualStyleBackColor = false;
            this.btnLastPage.Click += new System.EventHandler(this.btnLastPage_Click);
            this.btnDownPage.BackColor = System.Drawing.Color.Transparent;
            this.btnDownPage.BackgroundImage = (System.Drawing.Image) resources.GetObject("btnDownPage.BackgroundImage");
            this.btnDownPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDownPage.DisabledBackgroundImage = (System.Drawing.Image) resources.GetObject("btnDownPage.DisabledBackgroundImage");
            this.btnDownPage.FlatAppearance.BorderSize = 0;
            this.btnDownPage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDownPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
            this.btnDownPage.HoverBackgroundImage = (System.Drawing.Image) resources.GetObject("btnDownPage.HoverBackgroundImage");
            this.btnDownPage.Location = new System.Drawing.Point(0xce, 8);
            this.btnDownPage.Name = "btnDownPage";
            this.btnDownPage.NormalBackgroundImage = (System.Drawing.Image) resources.GetObject("btnDownPage.NormalBackgroundImage");
            this.btnDownPage.PushedBackgroundImage = (System.Drawing.Image) resources.GetObject("btnDownPage.PushedBackgroundImage");
            this.btnDownPage.Size = new System.Drawing.Size(20, 0x23);
            this.btnDownPage.TabIndex = 3;
            this.btnDownPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.btnDownPage, "下一页");
            this.btnDownPage.UseVisualStyleBackColor = false;
            this.btnDownPage.Click += new System.EventHandler(this.btnDownPage_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            base.Controls.Add(this.tboxPage);
            base.Controls.Add(this.labStringPage);
            base.Controls.Add(this.labString);
            base.Controls.Add(this.labelCountPage);
            base.Controls.Add(this.btnFirstPage);
            base.Controls.Add(this.btnUpPage);
            base.Controls.Add(this.btnLastPage);
            base.Controls.Add(this.btnDownPage);
            base.Name = "UserNavigatePageControl";
            base.Size = new System.Drawing.Size(0x109, 0x35);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// If there are no messages, or everything fits on one page, all four buttons are disabled.
        /// Otherwise first and previous are off only on page 1, and next and last are off only when
        /// the page equals MaxPage. A page outside 1..MaxPage leaves all four enabled. The page box
        /// is enabled separately, in the MaxPage setter.
        /// </summary>
        private void NavigationPageEnabled(int intCurPage)
        {
            // Checked first, so an empty history disables every button even though MessageCount
            // still yields MaxPage 1.
            if (this.MessageCount == 0)
            {
                this.BtnFirstPageEnable = false;
                this.BtnUpPageEnable = false;
                this.BtnDownPageEnable = false;
                this.BtnLastPageEnable = false;
            }
            else if (this.MessageCount > this.PerPageMessageNumber)
            {
                // Example with 30 per page and 61 messages, where MaxPage is 3. Page 3 disables
                // next and last and enables first and up. Page 2 enables all four.
                if (intCurPage == this.MaxPage)
                {
                    this.BtnDownPageEnable = false;
                    this.BtnLastPageEnable = false;
                }
                else
                {
                    this.BtnDownPageEnable = true;
                    this.BtnLastPageEnable = true;
                }
                if (intCurPage == 1)
                {
                    this.BtnFirstPageEnable = false;
                    this.BtnUpPageEnable = false;
                }
                else
                {
                    this.BtnFirstPageEnable = true;
                    this.BtnUpPageEnable = true;
                }
            }
            else
            {
                // Reached for 1 to PerPageMessageNumber messages. For example, 30 messages at 30
                // per page give 29 / 30 + 1 = 1, so MaxPage is 1 and there is nowhere to go.
                this.BtnFirstPageEnable = false;
                this.BtnUpPageEnable = false;
                this.BtnDownPageEnable = false;
                this.BtnLastPageEnable = false;
            }
        }

        /// <summary>
        /// The balloon is anchored to the page number box, so input errors point at where the page
        /// was typed.
        /// </summary>
        public void ShowInputErrorBallon(string strObj)
        {
            // Only the anchor control is chosen here. The balloon's look and behaviour come from
            // BalloonHelper.
            BalloonHelper.ShowInputErrorBallon(this.tboxPage, strObj);
        }

        private void tboxPage_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.boxPageKeyDown != null)
            {
                // Forwarded with the box as sender, so subscribers can read the typed page from
                // sender or from TboxPageTextValue.
                this.boxPageKeyDown(sender, e);
            }
        }

        private void tboxPage_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.boxPageKeyPress != null)
            {
                // A subscriber that sets e.Handled keeps the character out of the box, because the
                // box handles the key only after this event returns.
                this.boxPageKeyPress(sender, e);
            }
        }

        private void tboxPage_TextChanged(object sender, EventArgs e)
        {
            // Routed through DoClick like the buttons, with the box as sender.
            this.DoClick(this.boxPageTextChanged, sender, e);
        }

        /// <summary>
        /// The owner can overwrite the label through this property, but the next CurrentPage
        /// assignment replaces it with the formatted page count.
        /// </summary>
        public string LabPageCountValue
        {
            get
            {
                return this.labPageCountValue;
            }
            set
            {
                this.labPageCountValue = value;
                this.labelCountPage.Text = this.labPageCountValue;
            }
        }

        /// <summary>
        /// Changing this does not recompute MaxPage. Reassign MessageCount afterwards.
        /// </summary>
        public int PerPageMessageNumber
        {
            get
            {
                return this.intPerPageMessageNumber;
            }
            set
            {
                // Stored without validation. The value takes effect only when MessageCount is next
                // assigned.
                this.intPerPageMessageNumber = value;
            }
        }

        public int MaxPage
        {
            get
            {
                return this.intMaxPage;
            }
            set
            {
                // Stored before the box text changes, so BoxPageTextChanged subscribers that read
                // MaxPage already see the new value.
                this.intMaxPage = value;
                // Puts the page count into the page box. Setting Text raises TextChanged, which is
                // forwarded to BoxPageTextChanged subscribers. A following CurrentPage assignment
                // replaces the box text with the current page.
                this.TboxPageTextValue = this.intMaxPage.ToString();
                // Only a direct assignment of 0 reaches this branch, because MessageCount always
                // yields at least 1.
                if (this.intMaxPage == 0)
                {
                    // The box keeps its text but accepts no input while disabled.
                    this.TboxPageEnable = false;
                }
                else
                {
                    this.TboxPageEnable = true;
                }
            }
        }

        public int CurrentPage
        {
            get
            {
                return this.intCurrentPage;
            }
            set
            {
                // Not clamped. Values below 1 or above MaxPage are stored and shown as given, and
                // then all four buttons stay enabled.
                this.intCurrentPage = value;
                // The "/N页" label is refreshed only here, so a later MaxPage change shows nothing
                // until CurrentPage is assigned again.
                this.LabPageCountValue = string.Format("/{0}页", this.MaxPage);
                // Set after the label and after intCurrentPage, so BoxPageTextChanged subscribers
                // that read CurrentPage see the new value.
                this.TboxPageTextValue = this.intCurrentPage.ToString();
                // Button states are worked out from MessageCount, PerPageMessageNumber and MaxPage
                // as they stand now, so those must already be set.
                this.NavigationPageEnabled(this.intCurrentPage);
            }
        }

        public int MessageCount
        {
            get
            {
                return this.intMsgCount;
            }
            set
            {
                // Set PerPageMessageNumber before this, because MaxPage is computed only here. Set
                // CurrentPage after this, because the MaxPage setter overwrites the page box text.
                this.intMsgCount = value;
                // Pages are ceil(count / page size), but an empty history still counts as one
                // page. With 30 per page: 61 messages give 60 / 30 + 1 = 3, 60 give 59 / 30 + 1 =
                // 2, and 0 give 0 / 30 + 1 = 1. So this path never sets MaxPage to 0. A page size
                // of 0 throws DivideByZeroException.
                this.MaxPage = (((this.intMsgCount - 1) > 0) ? (this.intMsgCount - 1) : 0) / this.PerPageMessageNumber + 1;
            }
        }

        public string TboxPageTextValue
        {
            get
            {
                // Reads the live box text each time, so this returns what the user typed, not the
                // last value assigned.
                this.tboxPageTextValue = this.tboxPage.Text;
                return this.tboxPageTextValue;
            }
            set
            {
                this.tboxPageTextValue = value;
                // TextChanged, and so BoxPageTextChanged, is raised only when the new text differs
                // from what the box already shows.
                this.tboxPage.Text = this.tboxPageTextValue;
            }
        }

        /// <summary>
        /// Cached flag and control state are always written together. The private Btn*Enable
        /// properties below work the same way.
        /// </summary>
        private bool TboxPageEnable
        {
            get
            {
                return this.tboxPageEnable;
            }
            set
            {
                this.tboxPageEnable = value;
                this.tboxPage.Enabled = this.tboxPageEnable;
            }
        }

        /// <summary>
        /// In the shown code only NavigationPageEnabled writes this and the other three button
        /// flags.
        /// </summary>
        private bool BtnLastPageEnable
        {
            get
            {
                return this.btnLastPageEnable;
            }
            set
            {
                this.btnLastPageEnable = value;
                this.btnLastPage.Enabled = this.btnLastPageEnable;
            }
        }

        private bool BtnUpPageEnable
        {
            get
            {
                return this.btnUpPageEnable;
            }
            set
            {
                this.btnUpPageEnable = value;
                this.btnUpPage.Enabled = this.btnUpPageEnable;
            }
        }

        private bool BtnDownPageEnable
        {
            get
            {
                return this.btnDownPageEnable;
            }
            set
            {
                this.btnDownPageEnable = value;
                this.btnDownPage.Enabled = this.btnDownPageEnable;
            }
        }

        private bool BtnFirstPageEnable
        {
            get
            {
                return this.btnFirstPageEnable;
            }
            set
            {
                this.btnFirstPageEnable = value;
                this.btnFirstPage.Enabled = this.btnFirstPageEnable;
            }
        }
    }
}
