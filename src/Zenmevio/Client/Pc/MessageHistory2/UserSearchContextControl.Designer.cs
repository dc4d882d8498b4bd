namespace Zenmevio.Client.Pc.MessageHistory2
{
	partial class UserSearchContextControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( UserSearchContextControl ) );
			this.comboBoxSearch = new System.Windows.Forms.ComboBox();
			this.labKey = new System.Windows.Forms.Label();
			this.labSearch = new System.Windows.Forms.Label();
			this.tbSearchString = new Zenmevio.Client.Pc.Controls.BListControlToolbar();
			this.btnSearch = new Zenmevio.Client.Pc.Controls.UButton();
			this.SuspendLayout();
			// 
			// comboBoxSearch
			// 
			this.comboBoxSearch.FormattingEnabled = true;
			this.comboBoxSearch.Items.AddRange( new object[] {
			"全部",
			"联系人",
			"我的群",
			"直接短信",
			"其他历史记录"} );
			this.comboBoxSearch.Location = new System.Drawing.Point( 58, 7 );
			this.comboBoxSearch.Name = "comboBoxSearch";
			this.comboBoxSearch.Size = new System.Drawing.Size( 115, 20 );
			this.comboBoxSearch.TabIndex = 22;
			this.comboBoxSearch.Text = "全部";
			this.comboBoxSearch.SelectedIndexChanged += new System.EventHandler( this.comboBoxSearch_SelectedIndexChanged );
			// 
			// labKey
			// 
			this.labKey.AutoSize = true;
			this.labKey.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
			this.labKey.Location = new System.Drawing.Point( 182, 10 );
			this.labKey.Name = "labKey";
			this.labKey.Size = new System.Drawing.Size( 41, 12 );
			this.labKey.TabIndex = 20;
			this.labKey.Text = "关键字";
			// 
			// labSearch
			// 
			this.labSearch.AutoSize = true;
			this.labSearch.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 134 ) ) );
			this.labSearch.Location = new System.Drawing.Point( 6, 11 );
			this.labSearch.Name = "labSearch";
			this.labSearch.Size = new System.Drawing.Size( 53, 12 );
			this.labSearch.TabIndex = 21;
			this.labSearch.Text = "搜索范围";
			// 
			// tbSearchString
			// 
			this.tbSearchString.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 203 ) ) ) ), ( (int)( ( (byte)( 212 ) ) ) ), ( (int)( ( (byte)( 222 ) ) ) ) );
			this.tbSearchString.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "tbSearchString.BackgroundImage" ) ) );
			this.tbSearchString.DropDownMenu = null;
			this.tbSearchString.Location = new System.Drawing.Point( 222, 6 );
			this.tbSearchString.Name = "tbSearchString";
			this.tbSearchString.ShowDisplayModeBar = false;
			this.tbSearchString.SimpleMode = true;
			this.tbSearchString.Size = new System.Drawing.Size( 197, 21 );
			this.tbSearchString.TabIndex = 18;
			this.tbSearchString.TipText = "输入需要搜索历史记录的关键字";
			this.tbSearchString.TipTextClear = "清除输入内容";
			this.tbSearchString.TipTextContectList = "联系人列表显示模式";
			this.tbSearchString.TipTextDisplayMode = "";
			this.tbSearchString.TipTextMagnifier = "输入需要搜索历史记录的关键字";
			this.tbSearchString.TipTextMenu = "输入需要搜索历史记录的关键字";
			this.tbSearchString.TrackbarMenu = null;
			this.tbSearchString.MouseClick += new System.Windows.Forms.MouseEventHandler( this.tbSearchString_MouseClick );
			this.tbSearchString.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.tbSearchString_KeyPress );
			// 
			// btnSearch
			// 
			this.btnSearch.BackColor = System.Drawing.Color.Transparent;
			this.btnSearch.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "btnSearch.BackgroundImage" ) ) );
			this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnSearch.DisabledBackgroundImage = null;
			this.btnSearch.FlatAppearance.BorderSize = 0;
			this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSearch.HoverBackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "btnSearch.HoverBackgroundImage" ) ) );
			this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSearch.ImageKey = "(无)";
			this.btnSearch.Location = new System.Drawing.Point( 420, 5 );
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.NormalBackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "btnSearch.NormalBackgroundImage" ) ) );
			this.btnSearch.PushedBackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "btnSearch.PushedBackgroundImage" ) ) );
			this.btnSearch.Size = new System.Drawing.Size( 54, 23 );
			this.btnSearch.TabIndex = 23;
			this.btnSearch.Text = "搜索";
			this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSearch.UseVisualStyleBackColor = false;
			this.btnSearch.Click += new System.EventHandler( this.btnSearch_Click );
			// 
			// UserSearchContextControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add( this.btnSearch );
			this.Controls.Add( this.tbSearchString );
			this.Controls.Add( this.comboBoxSearch );
			this.Controls.Add( this.labKey );
			this.Controls.Add( this.labSearch );
			this.Name = "UserSearchContextControl";
			this.Size = new System.Drawing.Size( 477, 33 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ComboBox comboBoxSearch;
		private System.Windows.Forms.Label labKey;
		private System.Windows.Forms.Label labSearch;
		private Zenmevio.Client.Pc.Controls.BListControlToolbar tbSearchString;
		private Zenmevio.Client.Pc.Controls.UButton btnSearch;
	}
}
