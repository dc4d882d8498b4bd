namespace Zenmevio.Client.Pc
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A borderless window that hides itself when it is deactivated
    /// </summary>
    public class KeepActiveForm : Form
    {
        public KeepActiveForm()
        {
            InitializeComponent();
        }

        public void ShowWithActive()
        {
            Show();
            // Show alone may leave the form behind, and a form that never activates never
            // deactivates, so it would stay visible.
            Activate();
        }

        private void OnDeactivate(object sender, EventArgs e)
        {
            // Hide keeps the form alive for reuse, unlike Close.
            Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Width and Height minus one keep the right and bottom edges inside the client area; a
            // 300x400 client gets a frame from (0,0) to (299,399).
            e.Graphics.DrawRectangle(Pens.Silver, 
                ClientRectangle.Left, ClientRectangle.Top, 
                ClientRectangle.Width - 1, ClientRectangle.Height - 1);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            DoubleBuffered = true;
            Deactivate += new EventHandler(OnDeactivate);

            // KeepActiveForm
            AutoScaleDimensions = new SizeF(6.0f, 12.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(300, 400);
            Location = new Point(500, 300);
            FormBorderStyle = FormBorderStyle.None;
            Name = "KeepActiveForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ResumeLayout(false);
        }
        #endregion
    }
}
