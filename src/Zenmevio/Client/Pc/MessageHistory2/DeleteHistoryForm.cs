/*
 * Shows a confirmation dialog that deletes the message history of either one player or one message
 * type, then reports the result in the same label. Each public constructor chains to the private
 * one, which builds the controls and subscribes to the history manager's HistoryDeleted event, and
 * then picks the prompt text. When deletion is allowed, the first OK click starts the deletion
 * through the shared manager and locks the buttons. The event handler then writes the success text
 * and sets hasDelete, so the next OK click closes the form. OnClosed removes the subscription.
 */
using System;
using System.Windows.Forms;


using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public class DeleteHistoryForm : XIMDialog
    {
        

        /// <summary>
        /// Set to true by the private constructor, and cleared when the message type matches none
        /// of the known types; while it is false, OK only closes the form.
        /// </summary>
        private bool canDelete = false;
        /// <summary>
        /// Set once HistoryDeleted has been handled; after that, OK closes the dialog instead of
        /// deleting again.
        /// </summary>
        private bool hasDelete = false;
        /// <summary>
        /// Null when the dialog was opened for a message type; both the handler and btnOK_Click use
        /// this null test to choose between deleting by player ID and deleting by type.
        /// </summary>
        private Player _selectPlayer;
        private MessageType _selectType;
        private XButton btnOK;
        private XButton btnCancel;
        private Panel panel1;
        private ProgressBar prgDelete;
        private XLabel lMessage;
        private PictureBox pbDelete;

        /// <summary>
        /// Each test takes its branch when every bit of type is also set in the named value, so an
        /// exact match such as MessageType.SendFile takes the second branch, and a type of zero
        /// passes the first test. The tests run in order, so the first match wins; a type outside
        /// all four leaves canDelete false.
        /// </summary>
        public DeleteHistoryForm(IFrameworkWindow framework,MessageType type)
            :this(framework)
        {
            _selectType = type;
            _selectPlayer = null;
            if (((int)MessageType.AddFriend & (int)type) == (int)type)
            {
                this.lMessage.Text = "您是否要删除添加好友记录？";
            }
            else if (((int)MessageType.SendFile & (int)type) == (int)type)
            {
                this.lMessage.Text = "您是否要删除发送文件记录？";
            }
            else if (((int)MessageType.InviteContactJoinGroup & (int)type) == (int)type)
            {
                this.lMessage.Text = "您是否要删除邀请好友加入群记录？";
            }
            else if (((int)MessageType.SystemInfo & (int)type) == (int)type)
            {
                this.lMessage.Text = "您是否要删除系统消息记录？";
            }
            else
            {
                this.lMessage.Text = "您选择了无法删除的聊天历史！";
                canDelete = false;
            }
        }


        /// <summary>
        /// Runs before the body of either public constructor, so lMessage exists and canDelete is
        /// true by the time they set their text; InitializeComponent must run before any control
        /// property below is touched.
        /// </summary>
        private DeleteHistoryForm(IFrameworkWindow framework)
        {
            _framework = framework;
            InitializeComponent();
            this.Text = AppDictionary.CurrentClientName;
            canDelete = true;
            hasDelete = false;
            this.MinimizeBox = true;
            this.prgDelete.Visible = false;
            this.pbDelete.Image = ZenmevioResources.GetImage("Icons.info_64.png");
            // The handler is attached per dialog instance and must be detached again in OnClosed.
            _framework.MessageHistoryManager.HistoryDeleted += new EventHandler(MessageHistoryManager_HistoryDeleted);
        }
        private IFrameworkWindow _framework;

        /// <summary>
        /// Picks the prompt from the player's type; an unlisted type leaves the label without text,
        /// because the designer code sets none, yet deletion is still allowed.
        /// </summary>
        public DeleteHistoryForm(IFrameworkWindow framework,Player selectPlayer)
            :this(framework)
        {
            _selectPlayer = selectPlayer;
            switch (selectPlayer.Type)
            {
                case PlayerType.MySelf:
                    this.lMessage.Text = "您是否要删除您发给自己的聊天历史？";
                    break;
                case PlayerType.Contact:
                    this.lMessage.Text = string.Format("您是否要删除{0} 的所有聊天历史？", selectPlayer.Name);
                    break;
                case PlayerType.Linkman:
                    // A Linkman with an empty name is shown by the second colon-separated segment
                    // of its InternalID.
                    if (selectPlayer.Name == "")
                    {
                        this.lMessage.Text = string.Format("您是否要删除{0} 的所有聊天历史？", selectPlayer.InternalID.Split(':')[1]);
                    }
                    else
                    {
                        this.lMessage.Text = string.Format("您是否要删除{0} 的所有聊天历史？", selectPlayer.Name);
                    }
                    break;
                case PlayerType.Group:
                    this.lMessage.Text = string.Format("您是否要删除{0} 群的所有聊天历史？", selectPlayer.Name);
                    break;
                case PlayerType.System:
                    this.lMessage.Text = "您是否要删除系统消息？";
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Re-enables the controls that btnOK_Click locked and hides Cancel, which leaves OK as the
        /// way out. The text mirrors the constructors' choice for the same player or type, and
        /// hasDelete is set last whatever branch ran.
        /// </summary>
        void MessageHistoryManager_HistoryDeleted(object sender, EventArgs e)
        {
            this.btnOK.Enabled = true;
            this.btnCancel.Enabled = true;
            this.prgDelete.Visible = false;
            this.btnCancel.Visible = false;
            if (_selectPlayer != null)
            {
                switch (_selectPlayer.Type)
                {
                    case PlayerType.MySelf:
                        this.lMessage.Text = "已经成功删除您发给自己的聊天历史。";
                        break;
                    case PlayerType.Contact:
                        this.lMessage.Text = string.Format("已经成功删除{0} 的所有聊天历史。", _selectPlayer.Name);
                        break;
                    case PlayerType.Linkman:
                        if (_selectPlayer.Name == "")
                        {
                            this.lMessage.Text = string.Format("已经成功删除{0} 的所有聊天历史。", _selectPlayer.InternalID.Split(':')[1]);
                        }
                        else
                        {
                            this.lMessage.Text = string.Format("已经成功删除{0} 的所有聊天历史。", _selectPlayer.Name); 
                        }
                        break;
                    case PlayerType.Group:
                        this.lMessage.Text = string.Format("已经成功删除{0} 群的所有聊天历史。", _selectPlayer.Name);
                        break;
                    case PlayerType.System:
                        this.lMessage.Text =  "已经成功删除系统消息！";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (((int)MessageType.AddFriend & (int)_selectType) == (int)_selectType)
                {
                    this.lMessage.Text = "已经成功删除添加好友记录。";
                }
                else if (((int)MessageType.SendFile & (int)_selectType) == (int)_selectType)
                {
                    this.lMessage.Text = "已经成功删除发送文件记录。";
                }
                else if (((int)MessageType.InviteContactJoinGroup & (int)_selectType) == (int)_selectType)
                {
                    this.lMessage.Text = "已经成功删除邀请好友加入群记录。";
                }
                else if (((int)MessageType.SystemInfo & (int)_selectType) == (int)_selectType)
                {
                    this.lMessage.Text = "已经成功删除系统消息记录。";
                }
                else
                {
                    this.lMessage.Text = "您选择了无法删除的聊天历史！";
                    canDelete = false;
                }
            }
            hasDelete = true;
        }

        /// <summary>
        /// Deletion goes either by the player's InternalID wrapped in a one-element array or by the
        /// stored type. The progress bar uses the marquee style, so it only shows activity until
        /// HistoryDeleted arrives.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!hasDelete && canDelete)
            {
                this.lMessage.Text = "正在删除聊天历史...";
                this.btnOK.Enabled = false;
                this.btnCancel.Enabled = false;
                this.prgDelete.Visible = true;
                if (_selectPlayer != null)
                {
                    _framework.MessageHistoryManager.DeleteMessageHistory(new string[] { _selectPlayer.InternalID });
                }
                else
                {
                    _framework.MessageHistoryManager.DeleteMessageHistory(_selectType);
                }
            }
            else
            {
                this.Close();
            }
        }


        protected override void OnClosed(EventArgs e)
        {
            // Removing a newly created delegate works because delegates to the same method on the
            // same instance compare equal. Without this, the manager's event would keep a
            // reference to the closed form and would keep calling its handler.
            _framework.MessageHistoryManager.HistoryDeleted -= new EventHandler(MessageHistoryManager_HistoryDeleted);
            base.OnClosed(e);
        }
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so here it stays null and only the
            // base disposal runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.prgDelete = new System.Windows.Forms.ProgressBar();
            this.lMessage = new Zenmevio.Client.Pc.Controls.XLabel();
            this.pbDelete = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDelete)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AutoArrangementX = true;
            this.btnOK.AutoSizeToImage = false;
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.BackgroundImageDisable = null;
            this.btnOK.BackgroundImageDown = null;
            this.btnOK.BackgroundImageHover = null;
            this.btnOK.ChangeSkin = true;
            this.btnOK.Location = new System.Drawing.Point(109, 134);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(190, 134);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.prgDelete);
            this.panel1.Controls.Add(this.lMessage);
            this.panel1.Controls.Add(this.pbDelete);
            this.panel1.Location = new System.Drawing.Point(12, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(269, 96);
            this.panel1.TabIndex = 2;
            // 
            // prgDelete
            // 
            this.prgDelete.Location = new System.Drawing.Point(3, 78);
            this.prgDelete.Name = "prgDelete";
            this.prgDelete.Size = new System.Drawing.Size(261, 14);
            this.prgDelete.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.prgDelete.TabIndex = 2;
            // 
            // lMessage
            // 
            this.lMessage.BorderColor = System.Drawing.Color.Empty;
            this.lMessage.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lMessage.Location = new System.Drawing.Point(73, 7);
            this.lMessage.Name = "lMessage";
            this.lMessage.Size = new System.Drawing.Size(191, 66);
            this.lMessage.TabIndex = 1;
            this.lMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbDelete
            // 
            this.pbDelete.Location = new System.Drawing.Point(3, 3);
            this.pbDelete.Name = "pbDelete";
            this.pbDelete.Size = new System.Drawing.Size(64, 69);
            this.pbDelete.TabIndex = 0;
            this.pbDelete.TabStop = false;
            // 
            // DeleteHistoryForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 269;
            this.BaseWidth = 337;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(337, 269);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(337, 269);
            this.Name = "DeleteHistoryForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 47);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::Zenmevio.Client.Resource.AppDictionary.CurrentClientName;
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbDelete)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
