/*
 * Holds the presence state shared by its subclasses in the inherited property dictionary: the raw
 * server value, a displayed value derived from it, device details, remaining SMS time and optional
 * extras. LoadXmlNode parses a server presence element under a Suspender. Assigning RealValue runs
 * the virtual UpdateValue, which in the base class snaps the raw value to a known MainPresence and
 * shows blacklist and SMS-online as Offline. SmsStatus also acts as a countdown: a positive time
 * under 30 days registers a GlobalTimer tick that subtracts the elapsed time until none remains.
 * Clear restores the starting state the constructor sets up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Zenmevio.Client.Resource;
using Zenmevio.Common;
using Zenmevio.Utils;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 联系人、个人、或者别人分享的信息的presence基类
    /// 已经提供了基本的操作方法，业务代码实现相关继承后只需要
    /// 实现自己独有的特殊逻辑即可
    /// </summary>
    public abstract class Presence : PropertyDictionary
    {
        #region ----------变量声明----------

        #region 手机在线相关
        /// <summary>
        /// Interval passed to GlobalTimer.Register for the SMS countdown: 10 * 60, which is 600 in
        /// the timer's units.
        /// </summary>
        private const int TIMESPAN = 10 * 60;
        //计数器起始点
        private int _smsTickCount;

        #endregion

        //真正的值，Value属性的值会根据业务作调整
        private int _realValue;

        /// <summary>
        /// The previous displayed value, saved by the Value setter just before an overwrite and
        /// read back through LastPresence.
        /// </summary>
        private int _lastValue;
        //已知的状态值
        protected static readonly int[] _knownValues;

        //能力集数值
        private long _deviceCapsList;//状态协议升级

        #endregion

        #region ----------构造函数----------

        static Presence()
        {
            // Holds every MainPresence member except InValid, sorted in ascending order;
            // GetValidPresence relies on that order when it scans from the top.
            List<int> knownValues = new List<int>((int[])Enum.GetValues(typeof(MainPresence)));
            knownValues.Remove((int)MainPresence.InValid);
            knownValues.Sort();
            _knownValues = knownValues.ToArray();
        }

        protected Presence(MainPresence presence, string moodPhrase)
        {
            // -1 means no server value has arrived yet; Clear restores it.
            _realValue = -1;
            Value = (int)new ProposedData<int>((int)presence);
            // The setter locks _syncObjSmsStatus, which already exists here because field
            // initializers run before the constructor body.
            SmsStatus = new ProposedData<TimeSpan>(TimeSpan.Zero);
        }

        #endregion

        #region ----------属性----------

        /// <summary>
        /// 基础状态值
        /// </summary>
        public virtual MainPresence MainPresence
        {
            get { return (MainPresence)Value; }
        }

        public MainPresence LastPresence
        {
            get { return (MainPresence)_lastValue; }
        }

        /// <summary>
        /// 真正的服务器的下发的状态值
        /// </summary>
        public virtual int RealValue
        {
            get { return _realValue; }
            internal set
            {
                // Every raw value at once recomputes the displayed Value through the virtual
                // UpdateValue, so subclass rules apply on each assignment.
                _realValue = value;
                UpdateValue();
            }
        }

        protected virtual int Value
        {
            get { return InnerGetPropertyValue<int>("value"); }
            set
            {
                // Example: with raw value R and displayed value V different from R, V is saved
                // before the overwrite. If V already equals R, _lastValue stays as it was.
                if (RealValue != Value)
                {
                    _lastValue = Value;
                }
                base.InnerSetPropertyValue("value", value);
            }
        }

        /// <summary>
        /// 状态描述
        /// </summary>
        public string PresenceDesc
        {
            get { return InnerGetPropertyValue<string>("desc"); }
            internal set { InnerSetPropertyValue("desc", value); }
        }

        /// <summary>
        /// 客户端类型
        /// </summary>
        public string ClientType
        {
            get { return InnerGetPropertyValue<string>("device-type"); }
            internal set { InnerSetPropertyValue("device-type", value); }
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId
        {
            get { return InnerGetPropertyValue<string>("device-id"); }
            internal set { InnerSetPropertyValue("device-id", value); }
        }

        /// <summary>
        /// 能力集数字，可以由CapabilitiesHelper类转换成一个个的具体能力集
        /// </summary>
        public long DeviceCaps
        {
            get { return InnerGetPropertyValue<long>("device-caps"); }
            internal set
            {
                // A write happens only on change, compared against the cached _deviceCapsList
                // rather than the stored property; Clear resets the cache to 0.
                if (_deviceCapsList != value)
                {
                    _deviceCapsList = value;
                    InnerSetPropertyValue("device-caps", value);
                }
            }
        }

        public long DeviceCapsList
        {
            get { return _deviceCapsList; }
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public ProposedData<TimeSpan> SmsStatus
        {
            get { return InnerGetPropertyValue<ProposedData<TimeSpan>>("sms"); }
            internal set
            {
                // The lock is also held during the nested UpdateValue call, which may assign
                // SmsStatus again on the same thread. Monitor locks are reentrant, so this does
                // not block.
                lock (_syncObjSmsStatus)
                {
                    //记录以前的状态
                    TimeSpan oldVal = SmsStatus == null ? TimeSpan.Zero : SmsStatus.OriginalValue;
                    // value must not be null, because OriginalValue is read from it directly.
                    TimeSpan newVal = value.OriginalValue;

                    //更新属性
                    InnerSetPropertyValue("sms", value);

                    //更新状态
                    int mainState = InnerGetPropertyValue<int>("value");
                    // UpdateValue runs again in only two cases: the displayed value is Offline and
                    // no time is left, or it is SmsOnline and time remains.
                    if ((mainState == (int)MainPresence.Offline && newVal <= TimeSpan.Zero)
                        || (mainState == (int)MainPresence.SmsOnline && newVal > TimeSpan.Zero))
                    {
                        //状态变更了显示
                        UpdateValue();
                    }

                    // Any time that is not positive unregisters the countdown.
                    if (newVal <= TimeSpan.Zero)
                    {
                        //需要关闭定时器
                        GlobalTimer.Unregister(SetSmsOnline_Tick);
                    }
                    else
                    {
                        //需要开启定时器
                        if (newVal.Days < 30 && oldVal <= TimeSpan.Zero)
                        {
                            // The timer starts only when the time goes from non-positive to
                            // positive, so the tick handler's own positive-to-positive updates
                            // never register it twice. A time of 30 days or more, such as
                            // TimeSpan.MaxValue, never starts it.
                            _smsTickCount = Environment.TickCount;
                            GlobalTimer.Register(SetSmsOnline_Tick, TIMESPAN);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 音乐
        /// </summary>
        public ProposedData<string> Listening
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("listening"); }
            internal set { InnerSetPropertyValue("listening", value); }
        }

        /// <summary>
        /// 会议
        /// </summary>
        public ProposedData<string> Meeting
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("meeting"); }
            internal set { InnerSetPropertyValue("meeting", value); }
        }

        public PhoneStatus PhoneStatus
        {
            get { return InnerGetPropertyValue<PhoneStatus>("mobile-device-status"); }
            set { InnerSetPropertyValue("mobile-device-status", value); }
        }

        /// <summary>
        /// 位置
        /// </summary>
        public LocationPresence Location
        {
            get { return InnerGetPropertyValue<LocationPresence>("location"); }
            internal set { InnerSetPropertyValue("location", value); }
        }

        /// <summary>
        /// 秀
        /// </summary>
        public ProposedData<bool> Show
        {
            get { return InnerGetPropertyValue<ProposedData<bool>>("show"); }
            internal set { InnerSetPropertyValue("show", value); }
        }

        /// <summary>
        /// 用户默认彩铃
        /// </summary>
        public Crbt CrbtToMe
        {
            get { return InnerGetPropertyValue<Crbt>("crbt-to-me"); }
            internal set { InnerSetPropertyValue("crbt-to-me", value); }
        }

        private DateTime _crbtUpdateTime;

        public DateTime CrbtUpdateTime
        {
            get { return _crbtUpdateTime; }
            set { _crbtUpdateTime = value; }
        }

        public ProposedData<int> FeikeVersion
        {
            get { return InnerGetPropertyValue<ProposedData<int>>("feike"); }
            internal set { InnerSetPropertyValue("feike", value); }
        }


        internal Image Icon
        {
            get
            {
                return ZenmevioPresenceIconsEx.Instance[
                    MainPresence, ClientTypeHelper.String2ClientTypeCategory(ClientType)];
            }
        }

        internal Image VIPIcon
        {
            get
            {
                // Uses the same lookup as Icon.
                return ZenmevioPresenceIconsEx.Instance[
                    MainPresence, ClientTypeHelper.String2ClientTypeCategory(ClientType)];
            }
        }

        public string Text
        {
            get
            {
                string moodPhrase = PresenceDesc;
                // Falls back to the standard text for MainPresence when no description is set.
                if (string.IsNullOrEmpty(moodPhrase))
                    moodPhrase = MainPresenceHelper.MainPresence2Str(MainPresence);
                return moodPhrase;
            }
            internal set { PresenceDesc = value; }
        }

        public bool IsCustomizedPresence
        {
            get
            {
                string moodPhrase = PresenceDesc;
                // Uses the same test that Text uses to decide whether to return the description.
                return !string.IsNullOrEmpty(moodPhrase);
            }
        }


        public bool IsOnline
        {
            // Online means at least Away and at most 999, compared by the enum's numeric value.
            get { return MainPresence >= MainPresence.Away && (int)MainPresence <= 999; }
        }

        public bool IsBusy
        {
            get { return MainPresence == MainPresence.Busy; }
        }

        public bool IsAway
        {
            get { return MainPresence == MainPresence.Away; }
        }

        public bool IsOffline
        {
            get { return MainPresence == MainPresence.Offline; }
        }

        public bool IsSmsOnline
        {
            get { return MainPresence == MainPresence.SmsOnline; }
        }

        public bool IsSmsOffline
        {
            // True whenever SMS time remains, independent of MainPresence; throws if SmsStatus is
            // null.
            get { return SmsStatus.OriginalValue > TimeSpan.Zero; }
        }

        #endregion

        #region ----------事件处理方法----------

        internal void SetSmsOnline_Tick(object sender, EventArgs e)
        {
            int tickCount = Environment.TickCount;
            // Subtracts the milliseconds elapsed since the last tick. Example: 30 minutes
            // remaining and 600000 ms elapsed leave 20 minutes. The setter keeps the timer while
            // time stays positive and unregisters it once time reaches zero or below.
            TimeSpan due = SmsStatus.OriginalValue.Subtract(TimeSpan.FromTicks((tickCount - _smsTickCount) * TimeSpan.TicksPerMillisecond));
            SmsStatus = new ProposedData<TimeSpan>(due);
            // Rebased after the assignment so the next tick measures only its own interval.
            _smsTickCount = tickCount;
        }

        #endregion

        #region ----------public和internal方法----------

        internal virtual void LoadXmlNode(XmlNode presenceNode)
        {
            LoadXmlNodeV4(presenceNode);
        }

        #endregion

        private void LoadXmlNodeV4(XmlNode presenceNode)
        {
            // A null node leaves every property unchanged.
            if (presenceNode == null)
                return;
            using (new Suspender(this))//用suspender遮闭更新事件
            {
                //设置presence的状态
                XmlAttribute attrValue = presenceNode.Attributes["b"];
                if (attrValue != null)
                {
                    // RealValue runs UpdateValue immediately, before any sms entry below is
                    // parsed, so such an entry can run it again through the SmsStatus setter. A
                    // non-numeric b attribute throws out of this method.
                    RealValue = Convert.ToInt32(attrValue.Value);
                }

                //设置desc
                XmlAttribute attrDesc = presenceNode.Attributes["d"];

                if (attrDesc != null)
                {
                    PresenceDesc = attrDesc.Value;
                }
                else if (attrValue != null)//如果只有value而没有desc，说明是显示别的终端登陆了
                {
                    // A value without a description clears any earlier custom description; with
                    // neither attribute, the description is left as it was.
                    PresenceDesc = string.Empty;
                }

                //设置device id
                attrDesc = presenceNode.Attributes["di"];
                if (attrDesc != null)
                {
                    DeviceId = attrDesc.Value;
                }

                //设置device type
                attrDesc = presenceNode.Attributes["dt"];
                if (attrDesc != null)
                {
                    ClientType = attrDesc.Value;
                }

                //设置device cap
                attrDesc = presenceNode.Attributes["dc"];
                if (attrDesc != null)
                {
                    SetCapList(attrDesc.Value);
                }

                XmlNodeList moreXmlNodes = presenceNode.SelectNodes("es/e");
                if (moreXmlNodes != null)
                {
                    //解析服务器下发xmlpresence<e>节点集合
                    foreach (XmlNode node in moreXmlNodes)
                    {
                        string strKey = XmlHelper.ReadXmlAttributeString(node, "k");
                        // Keys other than the ones listed are ignored.
                        switch (strKey)
                        {
                            case "sms":
                                TimeSpan span;
                                // An unparsable time skips only this entry, because continue
                                // applies to the enclosing foreach.
                                if (!TimeSpan.TryParse(node.InnerText, out span))
                                    continue;
                                SmsStatus = new ProposedData<TimeSpan>(span);
                                break;
                            case "mobile-device-status"://手机状态(固定在线手机or彩信手机)
                                XmlNode deviceStatusNode = node.SelectSingleNode("mobile-device-status");
                                if (deviceStatusNode == null)
                                    continue;
                                // PhoneStatus.Mobile is the fallback passed to the reader.
                                PhoneStatus = (PhoneStatus)XmlHelper.ReadXmlAttributeEnum(deviceStatusNode, "value", PhoneStatus.Mobile);
                                break;
                            case "listening":
                                Listening = new ProposedData<string>(node.InnerXml);
                                break;
                            case "show":
                                // Only the trimmed text 1 gives true; anything else, including
                                // empty text, gives false.
                                Show = new ProposedData<bool>(node.InnerXml.Trim() == "1" ? true : false);
                                break;
                            case "location":
                                LocationPresence loc = new LocationPresence();
                                loc.LoadXmlNode(node);
                                Location = loc;
                                break;
                        }
                    }
                }
            }
        }

        protected void SetCapList(String p)
        {
            long capList;
            // Null or empty gives 0. Otherwise the text is read as hexadecimal, and the 0x prefix
            // is added when absent. Example: 1f and 0x1f both give 31. Invalid hex throws a
            // FormatException out of this method.
            if (string.IsNullOrEmpty(p))
                capList = 0;
            else
            {
                string numHex;
                if (p.StartsWith("0x"))
                    numHex = p;
                else
                    numHex = "0x" + p;
                capList = Convert.ToInt64(numHex, 16);
            }
            // Goes through DeviceCaps, so an unchanged value is not written again.
            DeviceCaps = capList;
        }

        /// <summary>
        /// 转成服务器协议格式
        /// </summary>
        /// <param name="localPresence"></param>
        /// <returns></returns>
        public static int GetServerPresence(int localPresence)
        {
            //调整MOC状态下的值
            return AdjustContactPresence(localPresence);
        }

        /// <summary>
        /// 转成规范的状态值
        /// </summary>
        /// <param name="presenceValue"></param>
        /// <returns></returns>
        protected static int GetValidPresence(int presenceValue)
        {
            // Negative values are clamped to 0.
            int pv = presenceValue > 0 ? presenceValue : 0;
            int i = _knownValues.Length;
            // Returns the largest known value not above pv; if every known value is larger, pv
            // comes back as clamped. Example with hypothetical known values 100 and 400: 250
            // becomes 100, and 400 stays 400.
            while (i-- > 0)
            {
                //适配的状态一定要从小到大拍好序
                if (_knownValues[i] <= pv)
                {
                    pv = _knownValues[i];
                    break;
                }
            }
            return pv;
        }

        /// <summary>
        /// 转成联系人显示状态值
        /// </summary>
        /// <param name="presenceValue"></param>
        /// <returns></returns>
        public static int AdjustContactPresence(int presenceValue)
        {
            //合法的状态值
            int pv = presenceValue > 0 ? presenceValue : 0;

            //0，899，1需要调整为服务器协议格式
            pv = GetValidPresence(pv);
            // After snapping, blacklist and SMS-online values are shown as Offline.
            if (pv == (int)MainPresence.InBlackList || pv == (int)MainPresence.SmsOnline)
            {
                pv = (int)MainPresence.Offline;
            }

            return pv;
        }

        internal virtual void UpdateValue()
        {
            // The base rule, used whenever a subclass's own rules do not decide first.
            Value = AdjustContactPresence(RealValue);
        }

        internal void LoadCrbtXmlNode(XmlNode crbtNode)
        {
            foreach (XmlNode child in crbtNode.ChildNodes)
            {
                // Only children named tone are read; when there are several, the last one assigned
                // wins.
                if (child.Name == "tone")
                {
                    CrbtToBuddy buddy = new CrbtToBuddy();
                    buddy.TryLoadXmlNode(child);
                    CrbtToMe = buddy;
                }
            }
        }

        internal override void Clear()
        {
            // Change notifications stay suspended for the whole reset and are resumed at the end.
            SuspendUpdate();
            base.Clear();
            _realValue = -1;
            _deviceCapsList = 0;
            Value = (int)MainPresence.SmsOnline;
            // Zero time unregisters any running countdown. Because the displayed value is
            // SmsOnline at this point, the setter does not run UpdateValue again.
            SmsStatus = new ProposedData<TimeSpan>(TimeSpan.Zero);
            ResumeUpdate();
        }

        #region ----------多线程变量声明----------

        /// <summary>
        /// 手机在线Object
        /// </summary>
        private object _syncObjSmsStatus = new object();

        #endregion

    }
}
