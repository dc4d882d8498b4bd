namespace Zenmevio.Client.Pc
{
    partial class MobilePhonebookForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewPhoneBook = new System.Windows.Forms.ListView();
            this.CHindex = new System.Windows.Forms.ColumnHeader();
            this.CHname = new System.Windows.Forms.ColumnHeader();
            this.CHmobileNo = new System.Windows.Forms.ColumnHeader();
            this.xbtnaddbuddy = new Zenmevio.Client.Pc.Controls.XButton();
            this.xbtnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.SuspendLayout();
            // 
            // listViewPhoneBook
            // 
            this.listViewPhoneBook.BackColor = System.Drawing.Color.White;
            this.listViewPhoneBook.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CHindex,
            this.CHname,
            this.CHmobileNo});
            this.listViewPhoneBook.Dock = System.Windows.Forms.DockStyle.Top;
            this.listViewPhoneBook.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listViewPhoneBook.FullRowSelect = true;
            this.listViewPhoneBook.Location = new System.Drawing.Point(4, 0);
            this.listViewPhoneBook.MultiSelect = false;
            this.listViewPhoneBook.Name = "listViewPhoneBook";
            this.listViewPhoneBook.Size = new System.Drawing.Size(266, 365);
            this.listViewPhoneBook.TabIndex = 0;
            this.listViewPhoneBook.UseCompatibleStateImageBehavior = false;
            this.listViewPhoneBook.View = System.Windows.Forms.View.Details;
            this.listViewPhoneBook.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPhoneBook.Click += new System.EventHandler(this.listViewPhoneBook_Click);
            // 
            // CHindex
            // 
            this.CHindex.Text = "";
            this.CHindex.DisplayIndex = 0;
            this.CHindex.Width = 35;
            // 
            // CHname
            // 
            this.CHname.DisplayIndex = 1;
            this.CHname.Text = "姓名";
            this.CHname.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.CHname.Width = 95;
            // 
            // CHmobileNo
            // 
            this.CHmobileNo.DisplayIndex = 2;
            this.CHmobileNo.Text = "手机号";
            this.CHmobileNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.CHmobileNo.Width = 115;
            // 
            // xbtnaddbuddy
            // 
            this.xbtnaddbuddy.AutoArrangementX = true;
            this.xbtnaddbuddy.AutoSizeToImage = false;
            this.xbtnaddbuddy.BackColor = System.Drawing.Color.Transparent;
            this.xbtnaddbuddy.BackgroundImageDisable = null;
            this.xbtnaddbuddy.BackgroundImageDown = null;
            this.xbtnaddbuddy.BackgroundImageHover = null;
            this.xbtnaddbuddy.ChangeSkin = true;
            this.xbtnaddbuddy.Location = new System.Drawing.Point(140, 369);
            this.xbtnaddbuddy.Name = "xbtnaddbuddy";
            this.xbtnaddbuddy.Size = new System.Drawing.Size(140, 29);
            this.xbtnaddbuddy.TabIndex = 2;
            this.xbtnaddbuddy.Text = "加为好友";
            this.xbtnaddbuddy.UseVisualStyleBackColor = false;
            this.xbtnaddbuddy.Click += new System.EventHandler(this.xbtnaddbuddy_Click);
            // 
            // xbtnCancel
            // 
            this.xbtnCancel.AutoArrangementX = true;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.Location = new System.Drawing.Point(250, 369);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(80, 29);
            this.xbtnCancel.TabIndex = 3;
            this.xbtnCancel.Text = "关闭";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new System.EventHandler(this.xbtnCancel_Click);
            // 
            // MobilePhonebookForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 500;
            this.BaseWidth = 274;
            this.ClientSize = new System.Drawing.Size(274, 500);
            this.Controls.Add(this.listViewPhoneBook);
            this.Controls.Add(this.xbtnaddbuddy);
            this.Controls.Add(this.xbtnCancel);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(274, 500);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MobilePhonebookForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 47);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "手机通讯录";
            this.Load += new System.EventHandler(this.MobilePhonebookForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listViewPhoneBook;
        private System.Windows.Forms.ColumnHeader CHname;
        private System.Windows.Forms.ColumnHeader CHmobileNo;
        private Zenmevio.Client.Pc.Controls.XButton xbtnaddbuddy;
        private Zenmevio.Client.Pc.Controls.XButton xbtnCancel;
        private System.Windows.Forms.ColumnHeader CHindex;
    }
}
