namespace Zenmevio.Client.Pc
{
    partial class GroupCategory
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        public Zenmevio.Client.Pc.Controls.XComboBox xcmbCategoryTwo;
        public Zenmevio.Client.Pc.Controls.XComboBox xcmbCategoryOne;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.xcmbCategoryTwo = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.xcmbCategoryOne = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.SuspendLayout();
            // 
            // xcmbCategoryTwo
            // 
            this.xcmbCategoryTwo.BackColor = System.Drawing.Color.White;
            this.xcmbCategoryTwo.DisplayMember = "Name";
            this.xcmbCategoryTwo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xcmbCategoryTwo.EmptyTextTip = "";
            this.xcmbCategoryTwo.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xcmbCategoryTwo.FormattingEnabled = true;
            this.xcmbCategoryTwo.Location = new System.Drawing.Point(79, 3);
            this.xcmbCategoryTwo.Name = "xcmbCategoryTwo";
            this.xcmbCategoryTwo.Size = new System.Drawing.Size(100, 21);
            this.xcmbCategoryTwo.Text = "其它";
            this.xcmbCategoryTwo.TabIndex = 6;
            // 
            // xcmbCategoryOne
            // 
            this.xcmbCategoryOne.BackColor = System.Drawing.Color.White;
            this.xcmbCategoryOne.DisplayMember = "Name";
            this.xcmbCategoryOne.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xcmbCategoryOne.EmptyTextTip = "";
            this.xcmbCategoryOne.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xcmbCategoryOne.FormattingEnabled = true;
            this.xcmbCategoryOne.Location = new System.Drawing.Point(0, 3);
            this.xcmbCategoryOne.Name = "xcmbCategoryOne";
            this.xcmbCategoryOne.Size = new System.Drawing.Size(70, 21);
            this.xcmbCategoryOne.TabIndex = 5;
            this.xcmbCategoryOne.Text = "其它";
            this.xcmbCategoryOne.SelectedIndexChanged += new System.EventHandler(this.xcmbCategoryOne_SelectedIndexChanged);
            // 
            // GroupCategory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.xcmbCategoryTwo);
            this.Controls.Add(this.xcmbCategoryOne);
            this.Name = "GroupCategory";
            this.Size = new System.Drawing.Size(181, 35);
            this.ResumeLayout(false);
        }
    }
}
