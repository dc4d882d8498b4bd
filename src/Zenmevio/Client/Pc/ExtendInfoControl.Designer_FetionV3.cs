/*
 * Builds the fixed layout of ExtendInfoControl: a category group, an introduction rich text box
 * limited to 256 characters, a join-method group of three radio buttons and two checkboxes. The
 * introduction box uses an edit context menu. That menu's Opening event, each item's Click event
 * and rbAllReject's CheckedChanged are wired to handlers in the other part of the class.
 * rbNeedApprove and cbEnbalSearched start checked, so a new control shows those states until data
 * is loaded.
 */
namespace Zenmevio.Client.Pc
{
    partial class ExtendInfoControl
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
            // components is only created by InitializeComponent, so the null check covers disposal
            // of a control whose setup never ran.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gbCategory = new System.Windows.Forms.GroupBox();
            this.ucGroupCategory = new Zenmevio.Client.Pc.GroupCategory();
            this.m_menu_edit = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.m_menuitem_cancel = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_spt1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuitem_cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_paste = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_delete = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_spt2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuitem_selectall = new System.Windows.Forms.ToolStripMenuItem();
            this.gbIntroduce = new System.Windows.Forms.GroupBox();
            this.ricGroupIntroduce = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.cbEnbalSearched = new System.Windows.Forms.CheckBox();
            this.gbJoinMethod = new System.Windows.Forms.GroupBox();
            this.rbAllReject = new System.Windows.Forms.RadioButton();
            this.rbAllAgree = new System.Windows.Forms.RadioButton();
            this.rbNeedApprove = new System.Windows.Forms.RadioButton();
            this.cbEnableBuddyInvite = new System.Windows.Forms.CheckBox();
            this.gbCategory.SuspendLayout();
            this.gbIntroduce.SuspendLayout();
            this.gbJoinMethod.SuspendLayout();
            this.m_menu_edit.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCategory
            // 
            this.gbCategory.Controls.Add(this.ucGroupCategory);
            this.gbCategory.Location = new System.Drawing.Point(4, 1);
            this.gbCategory.Name = "gbCategory";
            this.gbCategory.Size = new System.Drawing.Size(307, 60);
            this.gbCategory.TabIndex = 0;
            this.gbCategory.TabStop = false;
            this.gbCategory.Text = "所属分类";
            // 
            // m_menu_edit
            // 
            this.m_menu_edit.drop_to_down = true;
            this.m_menu_edit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuitem_cancel,
            this.m_menuitem_spt1,
            this.m_menuitem_cut,
            this.m_menuitem_copy,
            this.m_menuitem_paste,
            this.m_menuitem_delete,
            this.m_menuitem_spt2,
            this.m_menuitem_selectall});
            this.m_menu_edit.Name = "m_menu_edit";
            this.m_menu_edit.ShowImageMargin = false;
            this.m_menu_edit.Size = new System.Drawing.Size(90, 148);
            this.m_menu_edit.UseMnemonic = true;
            this.m_menu_edit.Opening += new System.ComponentModel.CancelEventHandler(this.on_menu_edit_opening);
            // 
            // m_menuitem_cancel
            // 
            this.m_menuitem_cancel.Name = "m_menuitem_cancel";
            this.m_menuitem_cancel.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_cancel.Text = "撤消(&U)";
            this.m_menuitem_cancel.Click += new System.EventHandler(this.on_edit_cancel);
            // 
            // m_menuitem_spt1
            // 
            this.m_menuitem_spt1.Name = "m_menuitem_spt1";
            this.m_menuitem_spt1.Size = new System.Drawing.Size(86, 6);
            // 
            // m_menuitem_cut
            // 
            this.m_menuitem_cut.Name = "m_menuitem_cut";
            this.m_menuitem_cut.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_cut.Text = "剪切(&T)";
            this.m_menuitem_cut.Click += new System.EventHandler(this.on_edit_cut);
            // 
            // m_menuitem_copy
            // 
            this.m_menuitem_copy.Name = "m_menuitem_copy";
            this.m_menuitem_copy.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_copy.Text = "复制(&C)";
            this.m_menuitem_copy.Click += new System.EventHandler(this.on_edit_copy);
            // 
            // m_menuitem_paste
            // 
            this.m_menuitem_paste.Name = "m_menuitem_paste";
            this.m_menuitem_paste.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_paste.Text = "粘贴(&P)";
            this.m_menuitem_paste.Click += new System.EventHandler(this.on_edit_paste);
            // 
            // m_menuitem_delete
            // 
            this.m_menuitem_delete.Name = "m_menuitem_delete";
            this.m_menuitem_delete.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_delete.Text = "删除(&D)";
            this.m_menuitem_delete.Click += new System.EventHandler(this.on_edit_delete);
            // 
            // m_menuitem_spt2
            // 
            this.m_menuitem_spt2.Name = "m_menuitem_spt2";
            this.m_menuitem_spt2.Size = new System.Drawing.Size(86, 6);
            // 
            // m_menuitem_selectall
            // 
            this.m_menuitem_selectall.Name = "m_menuitem_selectall";
            this.m_menuitem_selectall.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_selectall.Text = "全选(&A)";
            this.m_menuitem_selectall.Click += new System.EventHandler(this.on_edit_selectall);
            // 
            // ucGroupCategory
            // 
            this.ucGroupCategory.BackColor = System.Drawing.Color.Transparent;
            this.ucGroupCategory.Location = new System.Drawing.Point(33, 22);
            this.ucGroupCategory.Name = "ucGroupCategory";
            this.ucGroupCategory.Size = new System.Drawing.Size(231, 32);
            this.ucGroupCategory.TabIndex = 2;
            this.ucGroupCategory.Value = "-1";
            // 
            // gbIntroduce
            // 
            this.gbIntroduce.Controls.Add(this.ricGroupIntroduce);
            this.gbIntroduce.Location = new System.Drawing.Point(4, 71);
            this.gbIntroduce.Name = "gbIntroduce";
            this.gbIntroduce.Size = new System.Drawing.Size(307, 83);
            this.gbIntroduce.TabIndex = 1;
            this.gbIntroduce.TabStop = false;
            this.gbIntroduce.Text = "群简介（非群成员也可见，限制256个汉字以内）";
            // 
            // ricGroupIntroduce
            // 
            this.ricGroupIntroduce.BackColor = System.Drawing.Color.White;
            this.ricGroupIntroduce.ContextMenuStrip = this.m_menu_edit;
            this.ricGroupIntroduce.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ricGroupIntroduce.Location = new System.Drawing.Point(3, 17);
            this.ricGroupIntroduce.MaxLength = 256;
            this.ricGroupIntroduce.Multiline = true;
            this.ricGroupIntroduce.Name = "xtbGroupIntroduce";
            this.ricGroupIntroduce.Size = new System.Drawing.Size(301, 63);
            this.ricGroupIntroduce.SupportDualFont = false;
            this.ricGroupIntroduce.TabIndex = 0;
            this.ricGroupIntroduce.Text = "";
            this.ricGroupIntroduce.Font = this.Font;
            this.ricGroupIntroduce.Transparent = false;
            this.ricGroupIntroduce.VscrollBar = null;
            this.ricGroupIntroduce.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ricGroupIntroduce.BorderColor = System.Drawing.Color.Silver;
            // 
            // cbEnbalSearched
            // 
            this.cbEnbalSearched.AutoSize = true;
            this.cbEnbalSearched.Checked = true;
            this.cbEnbalSearched.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnbalSearched.Location = new System.Drawing.Point(176, 260);
            this.cbEnbalSearched.Name = "cbEnbalSearched";
            this.cbEnbalSearched.Size = new System.Drawing.Size(132, 16);
            this.cbEnbalSearched.TabIndex = 2;
            this.cbEnbalSearched.Text = "允许被其他人搜索到";
            this.cbEnbalSearched.UseVisualStyleBackColor = true;
            // 
            // gbJoinMethod
            // 
            this.gbJoinMethod.Controls.Add(this.rbAllReject);
            this.gbJoinMethod.Controls.Add(this.rbAllAgree);
            this.gbJoinMethod.Controls.Add(this.rbNeedApprove);
            this.gbJoinMethod.Location = new System.Drawing.Point(4, 165);
            this.gbJoinMethod.Name = "gbJoinMethod";
            this.gbJoinMethod.Size = new System.Drawing.Size(307, 80);
            this.gbJoinMethod.TabIndex = 3;
            this.gbJoinMethod.TabStop = false;
            this.gbJoinMethod.Text = "其它用户加入方式";
            // 
            // rbAllReject
            // 
            this.rbAllReject.AutoSize = true;
            this.rbAllReject.Location = new System.Drawing.Point(32, 60);
            this.rbAllReject.Name = "rbAllReject";
            this.rbAllReject.Size = new System.Drawing.Size(71, 16);
            this.rbAllReject.TabIndex = 2;
            this.rbAllReject.TabStop = true;
            this.rbAllReject.Text = "全部拒绝";
            this.rbAllReject.UseVisualStyleBackColor = true;
            this.rbAllReject.CheckedChanged += new System.EventHandler(this.rbAllReject_CheckedChanged);
            // 
            // rbAllAgree
            // 
            this.rbAllAgree.AutoSize = true;
            this.rbAllAgree.Location = new System.Drawing.Point(32, 39);
            this.rbAllAgree.Name = "rbAllAgree";
            this.rbAllAgree.Size = new System.Drawing.Size(71, 16);
            this.rbAllAgree.TabIndex = 1;
            this.rbAllAgree.TabStop = true;
            this.rbAllAgree.Text = "全部同意";
            this.rbAllAgree.UseVisualStyleBackColor = true;
            // 
            // rbNeedApprove
            // 
            this.rbNeedApprove.AutoSize = true;
            this.rbNeedApprove.Checked = true;
            this.rbNeedApprove.Location = new System.Drawing.Point(32, 18);
            this.rbNeedApprove.Name = "rbNeedApprove";
            this.rbNeedApprove.Size = new System.Drawing.Size(179, 16);
            this.rbNeedApprove.TabIndex = 0;
            this.rbNeedApprove.TabStop = true;
            this.rbNeedApprove.Text = "需要管理员同意才能加入该群";
            this.rbNeedApprove.UseVisualStyleBackColor = true;
            // 
            // cbEnableBuddyInvite
            // 
            this.cbEnableBuddyInvite.AutoSize = true;
            this.cbEnableBuddyInvite.Location = new System.Drawing.Point(7, 260);
            this.cbEnableBuddyInvite.Name = "cbEnableBuddyInvite";
            this.cbEnableBuddyInvite.Size = new System.Drawing.Size(156, 16);
            this.cbEnableBuddyInvite.TabIndex = 4;
            this.cbEnableBuddyInvite.Text = "成员可以邀请好友加入群";
            this.cbEnableBuddyInvite.UseVisualStyleBackColor = true;
            // 
            // ExtendInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.cbEnableBuddyInvite);
            this.Controls.Add(this.gbJoinMethod);
            this.Controls.Add(this.cbEnbalSearched);
            this.Controls.Add(this.gbIntroduce);
            this.Controls.Add(this.gbCategory);
            this.Name = "ExtendInfoControl";
            this.Size = new System.Drawing.Size(314, 290);
            this.m_menu_edit.ResumeLayout(false);
            this.gbCategory.ResumeLayout(false);
            this.gbIntroduce.ResumeLayout(false);
            this.gbIntroduce.PerformLayout();
            this.gbJoinMethod.ResumeLayout(false);
            this.gbJoinMethod.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbCategory;
        private System.Windows.Forms.GroupBox gbIntroduce;
        private BizControls.ChatRichTextBox ricGroupIntroduce;
        private System.Windows.Forms.CheckBox cbEnbalSearched;
        private System.Windows.Forms.GroupBox gbJoinMethod;
        private System.Windows.Forms.RadioButton rbAllReject;
        private System.Windows.Forms.RadioButton rbAllAgree;
        private System.Windows.Forms.RadioButton rbNeedApprove;
        private GroupCategory ucGroupCategory;
        private System.Windows.Forms.CheckBox cbEnableBuddyInvite;
        private BizControls.menu_widget m_menu_edit;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_cancel;
        private System.Windows.Forms.ToolStripSeparator m_menuitem_spt1;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_cut;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_copy;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_paste;
        private System.Windows.Forms.ToolStripSeparator m_menuitem_spt2;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_selectall;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_delete;
    }
}
