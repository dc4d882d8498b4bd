/*
 * Describes a change to one contact: the contact, the kind of change, and optionally the
 * property-change details for its presence and contact info and a target group id. The constructor
 * sets only the contact and event type. The other three start null until library code fills them
 * through internal setters, so handlers must check them for null before use.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// Contact有变化事件的参数
    /// </summary>
    public class ContactChangedEventArgs : EventArgs
    {
        private Contact _contact;

        private PropertiesChangedEventArgs _presenceEventArgs;
        private PropertiesChangedEventArgs _contactInfoEventArgs;

        /// <summary>
        /// Null unless set after construction; int? keeps "no target group" apart from group id 0.
        /// </summary>
        private int? _targetGroupId;

        /// <summary>
        /// 目标组
        /// </summary>
        public int? TargetGroupId
        {
            get { return this._targetGroupId; }
            internal set { this._targetGroupId = value; }
        }

        /// <summary>
        /// Contact.Presence属性变化的参数
        /// </summary>
        public PropertiesChangedEventArgs PresencePropertiesChangedEventArgs
        {
            get { return this._presenceEventArgs; }
            internal set { this._presenceEventArgs = value; }
        }

        /// <summary>
        /// Contact.ContactInfo属性变化的参数
        /// </summary>
        public PropertiesChangedEventArgs ContactInfoPropertiesChangedEventArgs
        {
            get { return this._contactInfoEventArgs; }
            internal set { this._contactInfoEventArgs = value; }
        }

        /// <summary>
        /// Contact
        /// </summary>
        public Contact Contact
        {
            get { return _contact; }
            internal set { _contact = value; }
        }

        private ContactEventType _contactEventType;
        /// <summary>
        /// 事件类型
        /// </summary>
        public ContactEventType ContactEventType
        {
            get { return _contactEventType; }
            internal set { _contactEventType = value; }
        }

        public ContactChangedEventArgs(Contact contact, ContactEventType type)
        {
            this._contact = contact;
            this._contactEventType = type;
        }
    }
}
