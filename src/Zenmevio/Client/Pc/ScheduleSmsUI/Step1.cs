/*
 * A step control for composing a scheduled SMS shows the receivers as a read-only,
 * semicolon-separated list and takes the message text. The constructor caps the content box at the
 * current user's configured online SMS length. Each edit then refreshes the remaining-character
 * label and turns Next on or off. GetData rejects empty content and returns only the text.
 * UpdateControl refills both boxes from earlier gathered data, and Clear empties them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    public class Step1 : StepControlBase
    {
        /// <summary>
        /// Read-only box that is filled only by UpdateControl, so the user cannot type receivers
        /// here.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox _xtxtReceivers;
        private Zenmevio.Client.Pc.Controls.XTextBox _xtxtContent;
        private Zenmevio.Client.Pc.Controls.XLabel _xlblReceiversInfo;
        private Zenmevio.Client.Pc.Controls.XLabel _xlblContentInfo;
        private Zenmevio.Client.Pc.Controls.XLabel _xlblInputInfo;
        private IContainer components;
        private XLabel _xlblTag;

        public Step1(IFrameworkWindow framework)
        {
            // Must run before the MaxLength setup below, since it creates the boxes and labels
            // that the constructor then touches.
            InitializeComponent();
            this._framework = framework;

            EnablePrev = true;
            // Next stays off until TextChanged sees non-empty text.
            EnableNext = false;

            StepNum = 1;

            //初始化输入框信息

            int MaxChinese = this.CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxMsgLenSmsOnline;
            // MaxLength limits both typed and pasted input, so the remaining count shown by
            // TextChanged cannot go below zero through typing.
            _xtxtContent.MaxLength = MaxChinese;
            _xlblInputInfo.Text = String.Format("您还可以输入 [{0}] 个字符", MaxChinese);
        }

        /// <summary>
        /// Also fires for programmatic changes made by UpdateControl and Clear, so the counter and
        /// Next stay consistent with restored text.
        /// </summary>
        private void _xtxtContent_TextChanged(object sender, EventArgs e)
        {
            // Remaining count is MaxLength minus the typed length, e.g. a limit of 70 with 12
            // typed shows 58.
            _xlblInputInfo.Text = String.Format("您还可以输入 [{0}] 个字符", this._xtxtContent.MaxLength - this._xtxtContent.TextLength);
            if (string.IsNullOrEmpty(_xtxtContent.Text))
            {
                EnableNext = false;
                return;
            }
            EnableNext = true;
        }

        
        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="receivers">当前地址</param>
        /// <param name="content">输入的内容</param>
        /// <returns>成功返回true，失败返回false</returns>
        public override bool GetData(ref List<Contact> receivers,
             ref String content,
            ref DateTime sendtime, ref int afterSend)
        {
            // Checked again here because GetData can be called without Next being enabled; only
            // content is written, the other ref arguments stay untouched.
            if (string.IsNullOrEmpty(_xtxtContent.Text))
            {
                BalloonHelper.ShowInputErrorBallon(_xtxtContent, "发送消息不能为空！");
                return false;
            }

            content = _xtxtContent.Text;

            return true;
        }

        /// <summary>
        /// Only receivers and content are used to refill the boxes; sendtime and afterSend are
        /// ignored by this step.
        /// </summary>
        public override void UpdateControl(List<Contact> receivers, String content,
            DateTime sendtime, int afterSend)
        {
            if (receivers != null && receivers.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Contact recv in receivers)
                {
                    sb.Append(recv.DisplayName);
                    sb.Append(";");
                }
                // Receivers is non-empty here, so at least one name plus ';' was appended; only
                // the trailing separator is dropped, e.g. "A;B;" becomes "A;B".
                if (sb.Length > 0 && sb[(sb.Length - 1)] == ';')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                _xtxtReceivers.Text = sb.ToString();

            }
            else
            {
                // With no receivers, the content is not restored either and both boxes keep their
                // current text.
                return;
            }

            // Content longer than the current setting is skipped, leaving the box unchanged rather
            // than holding more than its MaxLength.
            if (!string.IsNullOrEmpty(content)
                && content.Length <= this.CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxMsgLenSmsOnline)
            {
                // Setting the text raises TextChanged, which recomputes the remaining count and
                // enables Next for the restored content.
                _xtxtContent.Text = content;
            }
        }

        public override void Clear()
        {
            _xtxtReceivers.Clear();
            // Clearing non-empty text raises TextChanged, which resets the counter and disables
            // Next.
            _xtxtContent.Clear();            
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Lays out the two boxes and labels. Only the content box gets a TextChanged handler; the
        /// receivers box is read-only with a grey background.
        /// </summary>
        private void InitializeComponent()
        {
            this._xlblContentInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this._xlblReceiversInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this._xtxtContent = new Zenmevio.Client.Pc.Controls.XTextBox();
            this._xtxtReceivers = new Zenmevio.Client.Pc.Controls.XTextBox();
            this._xlblInputInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this._xlblTag = new Zenmevio.Client.Pc.Controls.XLabel();
            this.SuspendLayout();
            // 
            // _xlblContentInfo
            // 
            this._xlblContentInfo.BackColor = System.Drawing.Color.Transparent;
            this._xlblContentInfo.BorderColor = System.Drawing.Color.Empty;
            this._xlblContentInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblContentInfo.Location = new System.Drawing.Point(15, 110);
            this._xlblContentInfo.Name = "_xlblContentInfo";
            this._xlblContentInfo.Size = new System.Drawing.Size(69, 25);
            this._xlblContentInfo.TabIndex = 4;
            this._xlblContentInfo.Text = "输入内容：";
            this._xlblContentInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _xlblReceiversInfo
            // 
            this._xlblReceiversInfo.BackColor = System.Drawing.Color.Transparent;
            this._xlblReceiversInfo.BorderColor = System.Drawing.Color.Empty;
            this._xlblReceiversInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblReceiversInfo.Location = new System.Drawing.Point(15, 5);
            this._xlblReceiversInfo.Name = "_xlblReceiversInfo";
            this._xlblReceiversInfo.Size = new System.Drawing.Size(69, 25);
            this._xlblReceiversInfo.TabIndex = 3;
            this._xlblReceiversInfo.Text = "收信人：";
            this._xlblReceiversInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _xtxtContent
            // 
            this._xtxtContent.BackColor = System.Drawing.Color.White;
            this._xtxtContent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._xtxtContent.EmptyTextTip = "";
            this._xtxtContent.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this._xtxtContent.Location = new System.Drawing.Point(90, 138);
            this._xtxtContent.Multiline = true;
            this._xtxtContent.Name = "_xtxtContent";
            this._xtxtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._xtxtContent.Size = new System.Drawing.Size(430, 95);
            this._xtxtContent.TabIndex = 1;
            this._xtxtContent.TipText = null;
            this._xtxtContent.TextChanged += new System.EventHandler(this._xtxtContent_TextChanged);
            // 
            // _xtxtReceivers
            // 
            this._xtxtReceivers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this._xtxtReceivers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._xtxtReceivers.EmptyTextTip = "";
            this._xtxtReceivers.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this._xtxtReceivers.Location = new System.Drawing.Point(90, 9);
            this._xtxtReceivers.Multiline = true;
            this._xtxtReceivers.Name = "_xtxtReceivers";
            this._xtxtReceivers.ReadOnly = true;
            this._xtxtReceivers.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._xtxtReceivers.Size = new System.Drawing.Size(430, 95);
            this._xtxtReceivers.TabIndex = 0;
            this._xtxtReceivers.TipText = null;
            // 
            // _xlblInputInfo
            // 
            this._xlblInputInfo.BackColor = System.Drawing.Color.Transparent;
            this._xlblInputInfo.BorderColor = System.Drawing.Color.Empty;
            this._xlblInputInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblInputInfo.Location = new System.Drawing.Point(82, 236);
            this._xlblInputInfo.Name = "_xlblInputInfo";
            this._xlblInputInfo.Size = new System.Drawing.Size(408, 25);
            this._xlblInputInfo.TabIndex = 5;
            this._xlblInputInfo.Text = "您还可以输入[XX]个字符";
            this._xlblInputInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _xlblTag
            // 
            this._xlblTag.BackColor = System.Drawing.Color.Transparent;
            this._xlblTag.BorderColor = System.Drawing.Color.Empty;
            this._xlblTag.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblTag.Location = new System.Drawing.Point(82, 110);
            this._xlblTag.Name = "_xlblTag";
            this._xlblTag.Size = new System.Drawing.Size(408, 25);
            this._xlblTag.TabIndex = 6;
            this._xlblTag.Text = "使用Ctrl+Enter换行";
            this._xlblTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Step1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._xlblTag);
            this.Controls.Add(this._xlblInputInfo);
            this.Controls.Add(this._xlblContentInfo);
            this.Controls.Add(this._xlblReceiversInfo);
            this.Controls.Add(this._xtxtContent);
            this.Controls.Add(this._xtxtReceivers);
            this.Name = "Step1";
            this.Size = new System.Drawing.Size(535, 267);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
