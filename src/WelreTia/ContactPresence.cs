/*
 * Computes how one contact's presence is displayed on top of the shared Presence model. Each raw
 * server value goes through RealValue, which counts packets for IsLogonPresence and then runs
 * UpdateValue. UpdateValue checks the owner's login state, contact type, lite-user flag,
 * provisioning and remaining SMS time in a fixed order, and falls back to the base mapping only
 * when no rule applies. Displayed values go through an overridden Value setter. Property changes
 * reach an internal event before base handling, and Clear resets the first-packet tracking with
 * the base state.
 */
using System;
using System.Xml.XPath;
using System.Drawing;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
using Zenmevio.Common;

namespace WelreTia
{
    public class ContactPresence : Presence
    {
        #region ----------变量声明----------

        /// <summary>
        /// The contact whose type, lite-user flag, relation status and personal info drive every
        /// display rule below; assigned once in the constructor.
        /// </summary>
        private readonly Contact _owner;

        /// <summary>
        /// When non-null this is an explicit answer for IsLogonPresence; null means the answer is
        /// derived from _setCount.
        /// </summary>
        private bool? _isLogonPresence = null;//when logined

        /// <summary>
        /// The RealValue setter increments it only while it is at most 1, so it stops at 2 however
        /// many packets arrive.
        /// </summary>
        private int _setCount;//the count will be increased once it receive a status packet,when the count is greater than 1,no matter what setting the IsLogonPresence,the result returned will be false

        #endregion

        #region ----------构造函数----------

        /// <summary>
        /// Starts as SmsOnline with an empty description, the same displayed state that Clear
        /// restores.
        /// </summary>
        public ContactPresence(Contact owner)
            : base(MainPresence.SmsOnline, string.Empty)
        {
            _owner = owner;
        }

        #endregion

        #region ----------属性----------

        public string MoodPhrase
        {
            get
            {
                // Only the getter hides the phrase; the stored value is kept and shows again once
                // the relation is agreed.
                if (Owner.RelationStatusIsAgree)
                {//当联系人关系正常的时候才更新状态
                    return InnerGetPropertyValue<string>("MoodPhrase");
                }
                return String.Empty;
            }
            internal set
            {
                InnerSetPropertyValue("MoodPhrase", value);
            }
        }

        /// <summary>
        /// 获取或设置是否为当次登陆时，收到的第一次在线状态更新
        /// </summary>
        public bool IsLogonPresence
        {
            get
            {
                // An explicit setting always wins. Otherwise the result is true before any packet
                // (count 0) and for the first packet (count 1), and false from the second packet
                // on.
                return _isLogonPresence != null ?
                       (bool)_isLogonPresence :
                       _setCount <= 1;
            }
            internal set { _isLogonPresence = value; }
        }

        public override int RealValue
        {
            get
            {
                return base.RealValue;
            }
            internal set
            {
                // The count is raised before base.RealValue runs UpdateValue, so code reading
                // IsLogonPresence during that update already sees this packet counted.
                if (_setCount <= 1)
                {
                    _setCount++;
                }
                base.RealValue = value;
            }
        }

        public Contact Owner
        {
            get { return _owner; }
        }

        public bool ShowCrbtToBuddyText
        {
            get { return InnerGetPropertyValue<bool>("show-crbt-to-buddy-text", true); }
            internal set { InnerSetPropertyValue("show-crbt-to-buddy-text", value); }
        }

        public CrbtToBuddy CrbtToBuddy
        {
            get { return InnerGetPropertyValue<CrbtToBuddy>("crbt-to-buddy"); }
            internal set { InnerSetPropertyValue("crbt-to-buddy", value); }
        }


        public override MainPresence MainPresence
        {
            get
            {
                return (MainPresence)Value;
            }
        }

        #endregion

        #region ----------public和internal方法----------

        public bool IsDisplayOnline(MainPresence mainPresence)
        {
            // Only the argument and the owner's type are checked, not this object's own presence,
            // so a MobileUnknown owner is never reported as displayed online.
            if (mainPresence == MainPresence.SmsOnline ||
                mainPresence == MainPresence.Offline ||
                _owner.Type == ContactType.MobileUnknown)
                return false;
            return true;
        }

        #endregion

        #region ----------对象变更事件----------

        internal event EventHandler<PropertiesChangedEventArgs> InnerPropertiesChanged;

        internal event EventHandler<ZenmevioValueChangedEventArgs<MainPresence>> InnerMainPresenceChanged;

        protected override void OnPropertiesChanged(PropertiesChangedEventArgs e)
        {
            // Internal subscribers are notified before the base class handles the change.
            FuncDispatcher.OnEventHandler(this, InnerPropertiesChanged, e);
            base.OnPropertiesChanged(e);
        }
        #endregion

        internal override void Clear()
        {
            // Forgets the explicit flag and the packet count, so after a clear the next status
            // packet is again treated as the logon one.
            _isLogonPresence = null;
            _setCount = 0;
            base.Clear();
        }

        internal override void UpdateValue()
        {
            // The rules below run in order, and the first match sets Value and returns;
            // base.UpdateValue runs only when none of them applies.
            Contact contact = Owner;
            //设置本人未登陆时显示自己为 离线
            if ((int)LoginFramework.GetCurrentLoginPresence(contact.Owner) == -100)
            {
                // Applies whenever the login presence reported for the contact's owner is -100,
                // whatever the server sent for this contact.
                Value = (int)MainPresence.Offline;
                return;
            }

            //如果是本地标识联系人或者移动设备
            if (_owner.Type != (ContactType.LocalIdentity ^ ContactType.Dummy)
                && (_owner.Type == ContactType.LocalIdentity
                || _owner.Type == ContactType.MobileUnknown))
            {
                // This branch is skipped for a type exactly equal to LocalIdentity ^ Dummy. Lite
                // users also fall through to the later rules.
                if (!contact.IsLiteUser)
                {
                    Value = (int)MainPresence.SmsOnline;
                    return;
                }
            }
            //如果是手机个体，则定向显示一个范围
            if (_owner.Type == ContactType.MobileSelf)
            {
                // Any positive raw value gives Inautoreply; 0, or the initial -1, gives Offline.
                Value = RealValue > 0 ? (int)MainPresence.Inautoreply : (int)MainPresence.Offline;
                return;
            }


            //如果客户端显示及关闭了手机在线功能
            if (contact.PersonalInfo.Provision == 0)
            {
                //如果是手机，显示呼吁状态
                if (_owner.Type == ContactType.MobileUnknown)
                {
                    // With Provision 0, unknown mobiles still show SmsOnline and every other
                    // contact is forced Offline.
                    Value = (int)MainPresence.SmsOnline;
                    return;
                }
                Value = (int)MainPresence.Offline;
                // TimeSpan.MaxValue is positive but far beyond the setter's 30-day limit, so no
                // countdown starts. When this runs inside the SmsStatus setter, the nested call
                // re-enters its lock on the same thread, which Monitor locks allow.
                SmsStatus = new ProposedData<TimeSpan>(TimeSpan.MaxValue);
                return;
            }

            //变更上线状态，但没有发送弹窗包的准对象手机
            if (RealValue == (int)MainPresence.InValid && !_owner.IsLiteUser)
            {
                // A raw InValid value for a contact that is not a lite user shows SmsOnline.
                Value = (int)MainPresence.SmsOnline;
                return;
            }

            //未知状态且不是注册对象手机，需要显示注册状态
            if (RealValue == (int)MainPresence.Offline
                && SmsStatus.OriginalValue <= TimeSpan.Zero
                && !_owner.IsLiteUser)
            {
                // A raw Offline value with no SMS time left still shows SmsOnline unless the
                // contact is a lite user.
                Value = (int)MainPresence.SmsOnline;
                return;
            }

            //调用基类方法处理状态过滤
            base.UpdateValue();
        }

        #region ----------覆盖方法----------
        /// <summary>
        /// presence在不同的context下会做不同的处理，不能随便设置此属性的值
        /// </summary>
        protected override int Value
        {
            get { return base.Value; }
            // Writes through the three-argument InnerSetPropertyValue instead of base.Value. The
            // _lastValue bookkeeping in Presence.Value is therefore skipped, and LastPresence is
            // not updated for contacts.
            set { InnerSetPropertyValue("value", value, true); }

        }
        #endregion

        internal new Image Icon
        {
            get
            {
                // Unlike the base Icon, this lookup also passes the lite-user flag. Because it
                // hides the base member with new instead of overriding it, code holding a Presence
                // reference still gets the base icon.
                return ZenmevioPresenceIconsEx.Instance[MainPresence, ClientTypeHelper.String2ClientTypeCategory(ClientType), _owner.IsLiteUser];
            }
        }

        internal Image BlockIcon(ContactType Type)
        {
            // Robots get an online or offline image according to IsOnline, and mobile and local
            // types get fixed block images. Every other type uses the indexed lookup with the
            // extra true argument.
            switch (Type)
            {
                case ContactType.Robot:
                    if (IsOnline)//新增机器人图标
                    {
                        return ZenmevioPresenceIconsEx.Instance.RobotOnlineBlock;
                    }
                    return ZenmevioPresenceIconsEx.Instance.RobotOfflineBlock;
                case ContactType.MobileUnknown:
                    return ZenmevioPresenceIconsEx.Instance.MobileBuddyBlock;
                case ContactType.MobileSelf:
                case ContactType.LocalIdentity:
                    return ZenmevioPresenceIconsEx.Instance.BlockIcon;
                default:
                    return ZenmevioPresenceIconsEx.Instance[MainPresence, ClientTypeHelper.String2ClientTypeCategory(ClientType), _owner.IsLiteUser, true];
            }
        }

        public ClientType ClientTypeType
        {
            // Converts the ClientType string again on every read.
            get { return ClientTypeHelper.String2ClientType(ClientType); }
        }
    }
}
