/*
 * Defines the argument objects that the core passes to event handlers. ZenmevioCancelEventArgs is
 * a cancellable base. Several handlers can each add a reason, a question, or a question with a
 * callback, and the code that raised the event reads Cancel afterwards to see whether anything
 * objected. Two classes extend that base, one for a requested presence change and one for an
 * account status change. The rest are simple carriers for conversations, messages, dialogs, shared
 * content, IVR calls and group changes. Most of them are fixed once built, but a few expose
 * setters so a handler can change a value that the raiser then reads back from the same object.
 */
using System;
using System.Collections.Generic;

using Zenmevio.Client.Base;
using Zenmevio.Utils;

using Zenmevio.Common;

using System.Threading;
using S = Zenmevio.Client.Resource.StringTable;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 可以被取消的事件的参数类型
    /// </summary>
    public class ZenmevioCancelEventArgs : EventArgs
    {
        /// <summary>
        /// Holds only an explicit cancel. The Cancel property also counts any added questions or
        /// reasons, so this field alone does not tell whether the event was cancelled.
        /// </summary>
        bool _cancel;
        List<string> _cancelQuestions;
        List<string> _cancelReasons;
        /// <summary>
        /// Only the two-argument AddCancelQuestion adds to this list, so it can be shorter than
        /// _cancelQuestions.
        /// </summary>
        List<ZenmevioCancelOperationDelegate> _cancelOperations;
        /// <summary>
        /// Starts false and no member here reads it or acts on it; IsExit is a plain flag passed
        /// between the raiser and the handlers.
        /// </summary>
        bool _isExit;

        /// <summary>
        /// All three lists start empty and non-null, so the collection properties can be counted or
        /// enumerated without null checks, and a new instance reports Cancel as false.
        /// </summary>
        public ZenmevioCancelEventArgs()
        {
            _cancel = false;
            _cancelQuestions = new List<string>();
            _cancelReasons = new List<string>();
            _cancelOperations = new List<ZenmevioCancelOperationDelegate>();
        }
        public bool IsExit
        {
            get { return _isExit; }
            set { _isExit = value; }
        }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel
        {
            // The event counts as cancelled if Cancel was set or if any question or reason was
            // added.
            get { return _cancel || CancelQuestions.Count > 0 || CancelReasons.Count > 0; }
            set
            {
                // Cancel can only be set to true; setting false throws, so one handler cannot undo
                // another's cancel.
                if (!value)
                {
                    throw new ArgumentException();
                }
                _cancel = value;
            }
        }

        /// <summary>
        /// 如果不取消，提示让用户取消的事情（问题）
        /// </summary>
        /// <example>例如，当前用户步处于隐身状态如何如何，是否切换？</example>
        public System.Collections.Generic.ICollection<string> CancelQuestions
        {
            // Returns the same list object the class keeps, typed as ICollection. Adding or
            // clearing through this view changes the count that Cancel reads.
            get { return _cancelQuestions; }
        }

        /// <summary>
        /// 如果不取消，是几个拒绝的原因
        /// <para>需要给出多个原因时，会使用换行符连接起来</para>
        /// </summary>
        /// <example>例如，您没有设置如何如何</example>
        public System.Collections.Generic.ICollection<string> CancelReasons
        {
            // Returns the list itself rather than a copy, so anything added here counts toward
            // Cancel in the same way as AddCancelReason.
            get { return _cancelReasons; }
        }

        /// <summary>
        /// Callbacks are stored in the order they were added. Nothing here calls them; whoever
        /// handles the cancel decides when to run them.
        /// </summary>
        public System.Collections.Generic.ICollection<ZenmevioCancelOperationDelegate> CancelOperations
        {
            get { return _cancelOperations; }
        }

        /// <summary>
        /// Any added string makes Cancel true, whatever its text, because Cancel checks only the
        /// list count. For example, one call gives CancelReasons.Count 1, so Cancel is true.
        /// </summary>
        public void AddCancelReason(string reason)
        {
            _cancelReasons.Add(reason);
        }

        /// <summary>
        /// Adds a question with no callback, so CancelOperations stays as it was. The question
        /// alone is enough to make Cancel true.
        /// </summary>
        public void AddCancelQuestion(string question)
        {
            _cancelQuestions.Add(question);
        }

        /// <summary>
        /// Adding a question with a callback appends to both lists, so a callback's position does
        /// not match its question's when questions were added without callbacks.
        /// </summary>
        public void AddCancelQuestion(string question, ZenmevioCancelOperationDelegate operationCallBack)
        {
            _cancelQuestions.Add(question);
            _cancelOperations.Add(operationCallBack);
        }
    }

    /// <summary>
    /// 在个人在线状态更改“之前”，触发此事件传递到界面，界面根据具体情况中断或继续更改，然后设置core层属性的值
    /// </summary>
    public class BeforeMainPresenceChangeEventArgs : ZenmevioCancelEventArgs
    {
        /// <summary>
        /// The presence being requested. The UI decides whether to let the change go ahead by using
        /// the cancel members inherited from the base.
        /// </summary>
        private MainPresence _presence;

        public MainPresence Presence
        {
            get { return _presence; }
        }
        /// <summary>
        /// The base constructor runs first, so the cancel lists already exist before the presence
        /// is stored.
        /// </summary>
        public BeforeMainPresenceChangeEventArgs(MainPresence presence)
        {
            _presence = presence;
        }
    }

    /// <summary>
    /// 用户在线状态变化时触发事件传递数据的类型
    /// </summary>
    public class UserSatusChangedEventArgs : ZenmevioCancelEventArgs
    {
        /// <summary>
        /// Both statuses are readonly and set only in the constructor, so a handler can read the
        /// transition but cannot change it. It still inherits the cancel lists and can object to
        /// the change through them.
        /// </summary>
        readonly UserAccountStatus _old, _new;
        public UserAccountStatus OldStatus
        {
            get { return _old; }
        }

        public UserAccountStatus NewStatus
        {
            get { return _new; }
        }

        public UserSatusChangedEventArgs(UserAccountStatus oldStatus, UserAccountStatus newStatus)
        {
            _old = oldStatus;
            _new = newStatus;
        }
    }

    /// <summary>
    /// UI层需要显示的信息，都用此种事件
    /// </summary>
    public class ZenmevioNotifyEventArgs : EventArgs
    {
        readonly string _title;
        readonly string _text;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">要显示的文字</param>
        public ZenmevioNotifyEventArgs(string text)
        {
            // This overload sets the title to String.Empty instead of null, so Title returns a
            // string no matter which constructor was used.
            _title = string.Empty;
            _text = text;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="title">显示信息的标题</param>
        /// <param name="text">要显示的文字</param>
        public ZenmevioNotifyEventArgs(string title, string text)
        {
            _title = title;
            _text = text;
        }

        public string Title
        {
            get { return _title; }
        }

        public string Text
        {
            get { return _text; }
        }
    }

    /// <summary>
    /// 此事件参数类型，用于触发新的会话（或已有的会话被使用）事件
    /// </summary>
    public class ConversationEventArgs : EventArgs
    {
        private Conversation _conv;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConversationEventArgs(Conversation conv)
        {
            _conv = conv;
        }

        public Conversation Conversation
        {
            get { return _conv; }
        }

    }

    /// <summary>
    /// 此事件参数类型，用于触发消息到达（或发送）事件
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        private Message _message;

        public MessageEventArgs(Message msg)
        {
            _message = msg;
        }

        public Message Message
        {
            get { return _message; }
        }
    }

    /// <summary>
    /// 此事件参数类型，用于触发会话参与者发送过来，邀请列表事件
    /// </summary>
    public class ParticipantEventArgs : EventArgs
    {
        ConversationParticipant _participant;

        public ParticipantEventArgs(ConversationParticipant participant)
        {
            _participant = participant;
        }

        public ConversationParticipant Participant
        {
            get { return _participant; }
        }
    }

    public class ShareBackgroundEventArgs : EventArgs
    {
        private Contact _contact;
        private ShareBackground _shareBackground;
        private string _action;

        public ShareBackgroundEventArgs(Contact contact, string action, ShareBackground shareBackground)
        {
            _contact = contact;
            _action = action;
            _shareBackground = shareBackground;
        }

        public Contact Contact
        {
            get { return _contact; }
        }

        public ShareBackground ShareBackground
        {
            get { return _shareBackground; }
        }

        public string Action
        {
            get { return _action; }
        }
    }

    /// <summary>
    /// 消息没有发送成功时的事件
    /// </summary>
    public class MessageSendFailedEventArgs : Zenmevio.Client.Base.SendFailedEventArgs
    {
        private Message _message;
        /// <summary>
        /// Only the four-argument constructor fills this; otherwise it stays null until a handler
        /// sets Error.
        /// </summary>
        private string _error;

        public string Error
        {
            get { return _error; }
            // The public setter lets a handler attach error text after the object is built. Later
            // handlers see that text because they share the same instance.
            set { _error = value; }
        }

        public Message Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Passes only the SIP message and the exception to the base; no error text reaches the
        /// base or Error.
        /// </summary>
        public MessageSendFailedEventArgs(Message ms, SipMessageBase sipMsg, Exception exFailed)
            : base(sipMsg, exFailed)
        {
            _message = ms;
        }

        /// <summary>
        /// This overload also keeps the error text in Error; the other leaves Error null until it
        /// is set.
        /// </summary>
        public MessageSendFailedEventArgs(Message ms, SipMessageBase sipMsg, Exception exFailed, string error)
            : base(sipMsg, exFailed, error)
        {
            _message = ms;
            _error = error;
        }
    }

    /// <summary>
    /// 此事件参数类型，用于会话状态的改变
    /// </summary>
    public class DialogStatusChangeEventArgs : EventArgs
    {
        private DialogStatus _oldStatus;
        private DialogStatus _newStatus;
        public DialogStatus OldStatus
        {
            get { return _oldStatus; }
        }

        public DialogStatus NewStatus
        {
            get { return _newStatus; }
        }

        public DialogStatusChangeEventArgs(DialogStatus oldStatus, DialogStatus newStatus)
        {
            _oldStatus = oldStatus;
            _newStatus = newStatus;
        }
    }
    /// <summary>
    /// 联系人状态更新事件参数（联系人正在输入）
    /// </summary>
    public class ContactStateEventArgs : EventArgs
    {
        string _state;
        Contact _contact;

        public Contact Contact
        {
            get { return _contact; }
            // Contact can be replaced after construction, while State stays as it was given to the
            // constructor.
            set { _contact = value; }
        }

        public string State
        {
            get { return _state; }
        }
        public ContactStateEventArgs(string state, Contact contact)
        {
            _state = state;
            _contact = contact;
        }
    }




    public class ShareContentProcessEventArgs : EventArgs
    {
        /// <summary>
        /// Passed through unchanged with no range check, so the raiser and the handlers must agree
        /// on the scale.
        /// </summary>
        private float _percent;

        public ShareContentProcessEventArgs(float percent)
        {
            _percent = percent;
        }

        public float Percent
        {
            get { return _percent; }
            // The setter lets a handler change the reported progress value on this same object.
            set { _percent = value; }
        }
    }

    public class ShareContentEventArgs : EventArgs
    {
        private ShareContent _shareContent;

        public ShareContentEventArgs(ShareContent shareContent)
        {
            _shareContent = shareContent;
        }

        public ShareContent ShareContent
        {
            get { return _shareContent; }
            // The setter lets a handler swap the shared item that the raiser reads back
            // afterwards.
            set { _shareContent = value; }
        }
    }

    public class ShareContentFailedEventArgs : EventArgs
    {
        private string _message;

        public ShareContentFailedEventArgs(string message)
        {
            _message = message;
        }

        public string Message
        {
            get { return _message; }
        }
    }

    /// <summary>
    /// 此事件参数类型，用于会话中新增Dialog
    /// </summary>
    public class DialogEventArgs : EventArgs
    {
        private Dialog _dialog;

        public DialogEventArgs(Dialog dialog)
        {
            _dialog = dialog;
        }

        public Dialog Dialog
        {
            get { return _dialog; }
        }
    }

    /// <summary>
    /// 此事件参数类型，用于查找会话窗口
    /// </summary>
    public class FindConversationFormEventArgs : EventArgs
    {

        /// <summary>
        /// This overload always allows a new form to be created.
        /// </summary>
        public FindConversationFormEventArgs(Conversation conv, AutoResetEvent auto, Contact contact, string message) : this(conv, auto, contact, message, true) { }

        /// <summary>
        /// Stores every argument as given and checks none of them; createNewForm is only passed on
        /// for the handler to read.
        /// </summary>
        public FindConversationFormEventArgs(Conversation conv, AutoResetEvent auto, Contact contact, string message, bool createNewForm)
        {
            _conv = conv;
            _auto = auto;
            _message = message;
            _contact = contact;
            _createNewForm = createNewForm;
        }



        private string _message;
        private Contact _contact;
        private Conversation _conv;

        /// <summary>
        /// The event is passed to the handler so the waiting thread can be released once the form
        /// lookup ends.
        /// </summary>
        private AutoResetEvent _auto;//线程同步

        /// <summary>
        /// True whenever the shorter constructor was used; false only when a caller passed false to
        /// this overload.
        /// </summary>
        private bool _createNewForm;

        public Conversation Conversation
        {
            get { return _conv; }
        }

        /// <summary>
        /// Returns the same AutoResetEvent instance the constructor received, so calling Set on it
        /// signals whichever thread is blocked on that instance.
        /// </summary>
        public AutoResetEvent AutoEvent
        {
            get { return _auto; }
        }

        public string Message
        {
            get { return _message; }
        }

        public Contact Contact
        {
            get { return _contact; }
        }

        public bool CreateNewForm
        {
            get { return _createNewForm; }
        }
    }

    /// <summary>
    /// 保存聊天记录事件参数
    /// </summary>
    public class EnableSaveMessageEventArgs : EventArgs
    {
        Contact _contact;
        public EnableSaveMessageEventArgs(Contact contact)
        {
            _contact = contact;
        }

        public Contact Contact
        {
            get { return _contact; }
        }
    }

    /// <summary>
    /// 共享内容的信息
    /// </summary>
    public class ShareContentInfoEventArgs : EventArgs
    {
        private string _fileId;
        private Contact _contact;
        private string _action;
        public ShareContentInfoEventArgs(Contact contact, string fileid, string action)
        {
            _fileId = fileid;
            _contact = contact;
            _action = action;
        }

        public Contact Contact
        {
            get { return _contact; }
        }

        public string Action
        {
            get { return _action; }
        }

        public string FileId
        {
            get { return _fileId; }
        }
    }

    /// <summary>
    /// IVR事件处理参数
    /// </summary>
    public class IVREventArgs : EventArgs
    {
        private IVR _ivr;

        public IVREventArgs(IVR ivr)
        {
            _ivr = ivr;
        }

        public IVR IVR
        {
            get
            {
                return _ivr;
            }
            // The setter lets a handler replace the IVR object. Any later reader of these args
            // sees the new one.
            set
            {
                _ivr = value;
            }
        }
    }

    /// <summary>
    /// 语音会话事件处理参数
    /// </summary>
    public class IVRDialogEventArgs : EventArgs
    {
        private IVRDialog _dialog;

        public IVRDialogEventArgs(IVRDialog dialog)
        {
            _dialog = dialog;
        }

        /// <summary>
        /// 语音会话对话框
        /// </summary>
        public IVRDialog Dialog
        {
            get
            {
                return _dialog;
            }
            // As with IVREventArgs, the dialog can be replaced after construction, and later
            // readers see the replacement.
            set
            {
                _dialog = value;
            }
        }
    }

    /// <summary>
    /// 联系人组
    /// </summary>
    public class ContactGroupChangedEventArgs : EventArgs
    {
        private ContactGroupBase _contactGroup;

        /// <summary>
        /// Takes the base group type, so any ContactGroupBase can be passed. The kind of change is
        /// stored in _type, which is declared further down.
        /// </summary>
        public ContactGroupChangedEventArgs(ContactGroupBase group, ContactGroupEventType type)
        {
            _contactGroup = group;
            _type = type;
        }

        public ContactGroupBase ContactGroup
        {
            get
            {
                return _contactGroup;
            }
        }

        /// <summary>
        /// Declared after the constructor that assigns it; field order in the class has no effect
        /// on that assignment.
        /// </summary>
        private ContactGroupEventType _type;
        public ContactGroupEventType Type
        {
            get { return _type; }
        }
    }
}
