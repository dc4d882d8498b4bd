/*
 * Builds notification windows about a single buddy. The abstract base keeps the contact and title.
 * Its CreateContent lays out a clickable label with the subclass's ContentText on the right and a
 * framed portrait on the left, and passes label clicks on as ContentClick. Each subclass stores
 * its own fields before calling InitContent, since the text it builds reads them. The subclasses
 * differ only in how ContentText words the notice.
 */
using System;
using System.Drawing;
using WelreTia;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates
{
    /// <summary>
    /// Notice about a buddy: the buddy's portrait in a frame and a clickable message. A click on
    /// the message raises ContentClick.
    /// </summary>
    public abstract class NotifyWindowContactMessage : NotifyWindowTemplateBase
    {
        public event NotifyWindowEventHandler ContentClick;

        private readonly Contact _contact;
        protected NotifyWindowLabel contentLabel;

        protected NotifyWindowContactMessage(Contact contact, string title)
        {
            // A null contact is rejected here, so ContactName and the subclasses read Contact
            // without checking it.
            if (contact == null)
                throw new ArgumentNullException("contact");
            _contact = contact;
            this.title = title;
        }

        public Contact Contact
        {
            get { return _contact; }
        }

        /// <summary>The message shown in the notice.</summary>
        protected abstract string ContentText { get; }

        /// <summary>The buddy's name as shown: display name, else the number.</summary>
        protected string ContactName
        {
            get
            {
                string name = _contact.DisplayName;
                // A display name that is null or empty falls back; the Uri is read only in that
                // case.
                return string.IsNullOrEmpty(name) ? _contact.Uri.Sid.ToString() : name;
            }
        }

        protected override void CreateContent(NotifyWindowContent content)
        {
            // The message box is 60 pixels high, vertically centred and then moved 3 pixels down,
            // starting 73 pixels in to clear the portrait. Content at (0,0) of size 300x100 gives
            // (73, 23) with size 220x60.
            Rectangle msgRect = new Rectangle(content.Rectangle.X + 73,
                content.Rectangle.Y + (content.Rectangle.Height - 60) / 2 + 3,
                content.Rectangle.Width - 80, 60);
            contentLabel = new NotifyWindowLabel(ContentText, msgRect);
            // Follows the template's IsDrawEmotion setting, so emoticon drawing is chosen per
            // window.
            contentLabel.IsDrawEmotion = this.IsDrawEmotion;
            contentLabel.Clickable = true;
            contentLabel.Click += new NotifyWindowEventHandler(contentLabel_Click);
            content.Elements.Add(contentLabel);

            Rectangle rect = new Rectangle(content.Rectangle.X + 8,
                content.Rectangle.Y + (content.Rectangle.Height - 60) / 2, 60, 60);
            // The default 48x48 portrait, not one taken from the contact, is drawn onto the frame
            // bitmap 8 pixels in from its left and top.
            Bitmap frame = (Bitmap)ZenmevioResources.GetImage("Images.48.png");
            using (Graphics g = Graphics.FromImage(frame))
            {
                g.DrawImage(ZenmevioPortrait.GetDefaultPortrait(48, 48), 8, 8, 48, 48);
            }
            // The 60x60 framed portrait sits 8 pixels from the left and is vertically centred,
            // without the label's 3-pixel shift.
            content.Elements.Add(new NotifyWindowImage(rect, frame));
        }

        private void contentLabel_Click(object sender, NotifyWindowEventArgs e)
        {
            // The label's click is raised again with this window as sender, so subscribers never
            // deal with the label itself.
            if (ContentClick != null)
                ContentClick(this, e);
        }
    }

    /// <summary>Someone asks to add the user as a buddy.</summary>
    public class NotifyWindowAddBuddyRequest : NotifyWindowContactMessage
    {
        private readonly string _description;
        private readonly string _mobileNo;
        private readonly string _source;

        /// <param name="description">The words the asker sent with the request.</param>
        /// <param name="mobileNo">The asker's mobile number when asked by number, else null.</param>
        /// <param name="source">Where the asker found the user, or null.</param>
        public NotifyWindowAddBuddyRequest(Contact contact, string description, string mobileNo, string source)
            : base(contact, "添加好友请求")
        {
            _description = description;
            _mobileNo = mobileNo;
            _source = source;
            // Runs after the fields are set, because building the content reads ContentText.
            InitContent();
        }

        protected override string ContentText
        {
            get
            {
                // With a mobile number, it follows the name in parentheses. The source is added in
                // full-width parentheses and the description after a full-width colon, each only
                // when it is non-empty.
                string who = string.IsNullOrEmpty(_mobileNo) ? ContactName : string.Format("{0}({1})", ContactName, _mobileNo);
                string text = string.Format("{0} 请求加您为好友", who);
                if (!string.IsNullOrEmpty(_source))
                    text += string.Format("（来自{0}）", _source);
                if (!string.IsNullOrEmpty(_description))
                    text += "：" + _description;
                return text;
            }
        }
    }

    /// <summary>The answer to the user's buddy request: agreed, or refused with its reason.</summary>
    public class NotifyWindowAddBuddyResult : NotifyWindowContactMessage
    {
        private readonly bool _isByMobileNo;
        private readonly string _description;
        private readonly string _reason;

        /// <summary>
        /// The same as passing a null reason.
        /// </summary>
        public NotifyWindowAddBuddyResult(Contact contact, bool isByMobileNo, string description)
            : this(contact, isByMobileNo, description, null)
        {
        }

        public NotifyWindowAddBuddyResult(Contact contact, bool isByMobileNo, string description, string reason)
            : base(contact, "添加好友结果")
        {
            _isByMobileNo = isByMobileNo;
            _description = description;
            _reason = reason;
            InitContent();
        }

        protected override string ContentText
        {
            get
            {
                string who = ContactName;
                // The number is added only when the request was made by number and the contact's
                // personal info holds one.
                if (_isByMobileNo && Contact.PersonalInfo != null && !string.IsNullOrEmpty(Contact.PersonalInfo.MobileNo))
                    who = string.Format("{0}({1})", who, Contact.PersonalInfo.MobileNo);
                // Relation status 1 means the request was accepted (0 waiting, 2 refused).
                string text = Contact.RelationStatus == 1
                    ? string.Format("{0} 已同意您的好友请求", who)
                    : string.Format("{0} 拒绝了您的好友请求", who);
                // A reason takes precedence over the description; at most one of them is appended.
                if (!string.IsNullOrEmpty(_reason))
                    text += "：" + _reason;
                else if (!string.IsNullOrEmpty(_description))
                    text += "：" + _description;
                return text;
            }
        }
    }

    /// <summary>A buddy came online.</summary>
    public class ContactOnlineStatusChangedNotify : NotifyWindowContactMessage
    {
        public ContactOnlineStatusChangedNotify(Contact contact)
            : base(contact, "好友上线")
        {
            InitContent();
        }

        protected override string ContentText
        {
            get
            {
                string text = string.Format("{0} 上线了", ContactName);
                // A null Presence counts as no mood; a mood that is present goes on a second line.
                string mood = Contact.Presence == null ? null : Contact.Presence.MoodPhrase;
                if (!string.IsNullOrEmpty(mood))
                    text += "\n" + mood;
                return text;
            }
        }
    }
}
