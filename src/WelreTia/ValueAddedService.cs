/*
 * Holds a contact's or user's value-added service subscriptions as a dictionary of ServiceInfo
 * keyed by service id string, and derives the VIP level from which VIP service ids are present.
 * The base ValueAddedService loads a comma-separated id list and reports a PresenceChanged event
 * through the owning contact's list. UserValueAddedService loads full XML service nodes, applies
 * subscribe and unsubscribe updates, reads quota limits and SMS frequency counts, and raises
 * ValueAddedServiceChanged on the UI thread. The two classes serialize differently: the base class
 * joins ids with commas, and the subclass writes service XML elements. VipServiceHelper keeps one
 * process-wide list of VIP tiers, sorted by id, which feeds display names, score multipliers and
 * limit text.
 */
using System.Xml;
using System.Collections.Generic;

using System.Collections;
using System.Runtime.CompilerServices;
using System;
using System.IO;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
#pragma warning disable 108,114,472,642,219

namespace WelreTia
{
    /// <summary>
    /// A read-only record of one service's attributes; all fields are set only in the constructors.
    /// </summary>
    public class ServiceInfo
    {
        // Methods

        public ServiceInfo(string id, string name, string fullname, string fee, string desc)
        {
            _id = id;
            _name = name;
            _fullname = fullname;
            _fee = fee;
            _desc = desc;
        }


        /// <summary>
        /// This is used where only an id is known, as in LoadServiceString and UpdateUserService.
        /// The other fields become empty strings, so serializing such an entry writes empty
        /// attributes rather than nulls.
        /// </summary>
        public ServiceInfo(string id)
        {
            _id = id;
            _name = string.Empty;
            _fullname = string.Empty;
            _fee = string.Empty;
            _desc = string.Empty;
        }



        // Properties

        public string Fee
        {
            get
            {
                return _fee;
            }
        }



        public string Fullname//服务全称
        {
            get
            {
                return _fullname;
            }
        }

        public string ID
        {
            get
            {
                return _id;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Desc
        {
            get
            {
                return _desc;
            }
        }

        // Fields
        private readonly string _id;
        private readonly string _name;
        private readonly string _desc;
        private readonly string _fullname;
        private readonly string _fee;
    }




    /// <summary>
    /// Keys are the decimal value of an EnumServices member, except FeiendMatch, which uses the
    /// literal key "FeiendMatching".
    /// </summary>
    public class ValueAddedService
    {
        // Methods

        public ValueAddedService(Contact owner)
        {
            _socreAccelerate = 0f;
            this._owner = owner;
            if (_services == null)
            {
                // Each instance gets its own dictionary here, because _services is an instance
                // field and is still null when this runs.
                _services = new Dictionary<string, ServiceInfo>();
            }
        }

        /// <summary>
        /// _owner stays null with this constructor. LoadServiceString dereferences _owner, so only
        /// instances built with an owner can call it.
        /// </summary>
        public ValueAddedService()
        {
            _socreAccelerate = 0f;
            if (_services == null)
            {
                _services = new Dictionary<string, ServiceInfo>();
            }
        }


        // Properties

        public VipLevel VipLevel
        {
            get
            {
                // The checks run in order sophomore, junior, senior, and the first service present
                // wins. A set holding both VipSophomore and VipSenior therefore reports sophomore.
                // With none of the three, the level is freshman.
                return (this.HasSubServices(EnumServices.VipSophomore) ? WelreTia.VipLevel.sophomore : (this.HasSubServices(EnumServices.vipJunior) ? WelreTia.VipLevel.junior : (this.HasSubServices(EnumServices.VipSenior) ? VipLevel.senior : VipLevel.freshman)));
            }
        }


        public bool IsVip
        {
            get
            {
                // This is true whenever any one of the three VIP services is present.
                return ((this.VipLevel != VipLevel.freshman));
            }
        }

        public float ScoreAccelerate
        {
            get
            {
                return _socreAccelerate;
            }
            internal set
            {
                _socreAccelerate = value;
            }
        }

        /// <summary>
        /// This returns the live dictionary, so changes made by callers change this object's state
        /// directly.
        /// </summary>
        public Dictionary<string, ServiceInfo> Services
        {
            get
            {
                return _services;
            }
        }


        // Methods

        public virtual string ToServiceString()
        {
            // With services "1" and "5", the loop builds "1,5," and the trim gives "1,5". An empty
            // set gives an empty string. The order follows dictionary enumeration.
            string serviceIds = string.Empty;
            foreach (KeyValuePair<string, ServiceInfo> pair in Services)
            {
                serviceIds = serviceIds + pair.Value.ID + ',';
            }
            serviceIds = serviceIds.TrimEnd(new char[] { ',' });
            return serviceIds;
        }


        public ServiceInfo GetServiceInfo(EnumServices service)
        {
            string key = ((int)service).ToString();
            if (service == EnumServices.FeiendMatch)
            {
                key = "FeiendMatching";
            }
            // The indexer throws KeyNotFoundException when the service is absent, so check
            // HasSubServices first when presence is uncertain.
            return _services[key];
        }


        public bool HasSubServices(EnumServices service)
        {
            string key = ((int)service).ToString();
            //特殊情况
            if (service == EnumServices.FeiendMatch)
            {
                key = "FeiendMatching";
            }
            return _services.ContainsKey(key);
        }


        /// <summary>
        /// Only the five attributes id, name, desc, fee and fullname are read, and any other
        /// attribute is ignored. A missing attribute stays an empty string, and a repeated name
        /// keeps its last value.
        /// </summary>
        protected static ServiceInfo GenerServiceInfo(XmlNode node)
        {
            string id = string.Empty;
            string name = string.Empty;
            string desc = string.Empty;
            string fee = string.Empty;
            string fullname = string.Empty;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                string attributeName;
                if (((attributeName = attribute.Name) != null))
                {
                    if (attributeName == "id")
                    {
                        id = attribute.Value;
                    }
                    else
                    {
                        if (attributeName == "name")
                        {
                            name = attribute.Value;
                        }
                        else
                        {
                            if (attributeName == "desc")
                            {
                                desc = attribute.Value;
                            }
                            else
                            {
                                if (attributeName == "fee")
                                {
                                    fee = attribute.Value;
                                }
                                else
                                {
                                    if (attributeName == "fullname")
                                    {
                                        fullname = attribute.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return new ServiceInfo(id, name, fullname, fee, desc);
        }


        internal void LoadServiceString(string services)
        {
            // The set is cleared first, so the string replaces the whole set rather than adding to
            // it.
            Services.Clear();
            // Each comma-separated piece becomes a key as-is. For example, "1,,2" yields the keys
            // "1", "" and "2", an empty input yields one "" key, and duplicate ids collapse into
            // one entry.
            string[] strArray = services.Split(new char[] { ',' });
            foreach (string str in strArray)
            {
                string key = str;
                ServiceInfo info = new ServiceInfo(key);
                Services[key] = info;
            }
            // The owning contact's list raises PresenceChanged for this contact. This needs
            // _owner, its Owner and that Owner's ContactList to be set.
            _owner.Owner.ContactList.InnerOnContactChanged(new ContactChangedEventArgs(_owner, ContactEventType.PresenceChanged));
        }



        // Fields
        private float _socreAccelerate;
        private readonly Dictionary<string, ServiceInfo> _services;
        private readonly Contact _owner;
    }

    /// <summary>
    /// The value-added data for the logged-in user. It builds through the base parameterless
    /// constructor, so it has no owning contact.
    /// </summary>
    public class UserValueAddedService : ValueAddedService
    {

        /// <summary>
        /// All four fields start null and stay null until a "send-sms" frequency node is loaded.
        /// </summary>
        public struct FrequencyQuota
        {
            public int? dayLimit;
            public int? dayCount;
            public int? monthCount;
            public int? monthLimit;
        }


        // Events
        public event EventHandler ValueAddedServiceChanged
        {
            // Synchronized on an instance accessor locks on this object, so add and remove of
            // handlers are serialized with each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _valueAddedServiceChanged = (EventHandler)Delegate.Combine(_valueAddedServiceChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _valueAddedServiceChanged = (EventHandler)Delegate.Remove(_valueAddedServiceChanged, value);
            }
        }

        // Methods

        public UserValueAddedService(User user)
        {

            // A stored limit of 0 means the getters return the configured setting until a quota
            // node supplies a value.
            _user = user;
            _addBuddyLimit = 0;
            _createGroupLimit = 0;
            _joinGroupLimit = 0;
        }

        // Properties

        public int AddBuddyLimit
        {
            get
            {
                int settingLimit = _user.Configuration.SystemSetting.BuddyListSetting.MaxBuddyNum;
                // The effective limit is the larger of the server quota and the configured
                // setting. With a setting of 500, a quota of 300 gives 500 and a quota of 800
                // gives 800. The setter stores the raw quota only.
                return ((_addBuddyLimit > settingLimit) ? _addBuddyLimit : settingLimit);
            }
            internal set
            {

                _addBuddyLimit = value;

            }
        }

        public int CreateGroupLimit
        {
            get
            {
                // This uses the same larger-of rule as AddBuddyLimit, against the
                // MaxSuperadminCount setting.
                int settingLimit = _user.Configuration.SystemSetting.GroupMsgSetting.MaxSuperadminCount;
                return ((_createGroupLimit > settingLimit) ? _createGroupLimit : settingLimit);
            }
            internal set
            {

                _createGroupLimit = value;

            }
        }

        public int JoinGroupLimit
        {
            get
            {
                // This uses the same larger-of rule, against the MaxJoingroupCount setting.
                int maxJoingroupCount = _user.Configuration.SystemSetting.GroupMsgSetting.MaxJoingroupCount;
                return ((_joinGroupLimit > maxJoingroupCount) ? _joinGroupLimit : maxJoingroupCount);
            }
            internal set
            {

                _joinGroupLimit = value;

            }
        }

        public int FreeSmsMonthlySendCount
        {
            get
            {
                // Unlike the other limits, this value has no configured fallback and is 0 until a
                // quota node sets it.
                return _freeSmsMonthlySendCount;
            }
            internal set
            {

                _freeSmsMonthlySendCount = value;

            }
        }

        // Methods

        public override string ToServiceString()
        {
            // The output is a run of service elements with no root element and no declaration. One
            // id-only entry gives something like <service id="1" name="" desc="" fee=""
            // fullname="" />.
            string body;
            using (StringWriter writer = new StringWriter())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
                {
                    xmlWriter.Formatting = System.Xml.Formatting.None;
                    foreach (KeyValuePair<string, ServiceInfo> pair in Services)
                    {
                        xmlWriter.WriteStartElement("service");
                        xmlWriter.WriteAttributeString("id", pair.Value.ID);
                        xmlWriter.WriteAttributeString("name", pair.Value.Name);
                        xmlWriter.WriteAttributeString("desc", pair.Value.Desc);
                        xmlWriter.WriteAttributeString("fee", pair.Value.Fee);
                        xmlWriter.WriteAttributeString("fullname", pair.Value.Fullname);
                        xmlWriter.WriteEndElement();
                    }
                    body = writer.ToString();
                }
            }
            return body;
        }


        internal void LoadUserServiceXmlNode(XmlNodeList nodes)
        {
            // A null or empty list leaves the current services untouched and raises no event, so
            // an empty server list never clears the set.
            if ((nodes != null) && (nodes.Count != 0))
            {
                Services.Clear();

                string attributeString;
                ServiceInfo info;

                foreach (XmlNode node in nodes)
                {
                    // The dictionary key is read from the "id" attribute, which is the same value
                    // GenerServiceInfo puts in ServiceInfo.ID. A repeated id keeps the last node.
                    attributeString = XmlHelper.ReadXmlAttributeString(node, "id");
                    info = GenerServiceInfo(node);

                    Services[attributeString] = info;
                }

                // The event is raised once after the whole list is loaded, through the UI-thread
                // dispatcher.
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this._valueAddedServiceChanged, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies changes to the current set rather than replacing it. Only nodes whose status is
        /// "200" have any effect. IsSub true adds an id-only entry for a missing service, and false
        /// removes the service. A service already present keeps its full attributes.
        /// </summary>
        internal void UpdateUserService(XmlNodeList nodes, bool IsSub)
        {
            if ((nodes != null) && (nodes.Count != 0))
            {

                string ServId, Status;

                foreach (XmlNode node in nodes)
                {
                    ServId = XmlHelper.ReadXmlAttributeString(node, "id");
                    Status = XmlHelper.ReadXmlAttributeString(node, "status");
                    if (Status == "200")
                    {
                        if (IsSub)
                        {

                            if (!Services.ContainsKey(ServId))
                            {
                                Services[ServId] = new ServiceInfo(ServId);
                            }

                        }
                        else
                        {
                            // Removing an id that is not present does nothing.
                            Services.Remove(ServId);
                        }
                    }

                }

                // The event is raised whenever the list is non-empty, even if no node had status
                // "200".
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this._valueAddedServiceChanged, EventArgs.Empty);
            }
        }

        internal void LoadQuotaXmlNodeV4(XmlNode QuotasNode)
        {
            if (QuotasNode != null)
            {
                // Each loader checks for an empty list and catches its own errors, so a bad limit
                // value does not stop the frequency data from loading.
                LoadQuotaLimitXmlNode(QuotasNode.SelectNodes("quota-limit/limit"));
                LoadQuotaFreqencyXmlNode(QuotasNode.SelectNodes("quota-frequency/frequency"));
            }
        }

        private void LoadQuotaLimitXmlNode(XmlNodeList QuotasLimitNode)
        {
            try
            {
                if (QuotasLimitNode == null || QuotasLimitNode.Count == 0)
                {
                    return;
                }

                string name, tempValue;

                foreach (XmlNode quotaLimit in QuotasLimitNode)
                {
                    name = XmlHelper.ReadXmlAttributeString(quotaLimit, "name");
                    tempValue = XmlHelper.ReadXmlAttributeString(quotaLimit, "value");
                    // Unknown names are skipped. A non-numeric value throws a FormatException,
                    // which the catch below logs; this ends the loop, but limits set by earlier
                    // nodes stay.
                    switch (name)
                    {
                        case "max-buddies":
                            AddBuddyLimit = Convert.ToInt32(tempValue);
                            break;
                        case "max-groupadmin-count":
                            CreateGroupLimit = Convert.ToInt32(tempValue);
                            break;
                        case "max-joingroup-count":
                            JoinGroupLimit = Convert.ToInt32(tempValue);
                            break;
                        case "freesms-monthly-sendcount":
                            FreeSmsMonthlySendCount = Convert.ToInt32(tempValue);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
                return;
            }
        }

        private void LoadQuotaFreqencyXmlNode(XmlNodeList QuotasFrequencyNode)
        {
            try
            {
                if (QuotasFrequencyNode == null || QuotasFrequencyNode.Count == 0)
                {
                    return;
                }

                string name;

                foreach (XmlNode quotaFrequency in QuotasFrequencyNode)
                {
                    name = XmlHelper.ReadXmlAttributeString(quotaFrequency, "name");
                    switch (name)
                    {
                        case "send-sms":
                            // Frequencyquota is a field, not a property, so these assignments
                            // change the stored struct in place. Each "send-sms" node overwrites
                            // all four values.
                            Frequencyquota.dayCount = XmlHelper.ReadXmlAttributeInt32(quotaFrequency, "day-count");
                            Frequencyquota.dayLimit = XmlHelper.ReadXmlAttributeInt32(quotaFrequency, "day-limit");
                            Frequencyquota.monthCount = XmlHelper.ReadXmlAttributeInt32(quotaFrequency, "month-count");
                            Frequencyquota.monthLimit = XmlHelper.ReadXmlAttributeInt32(quotaFrequency, "month-limit");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
                return;
            }
        }

        // Fields
        private EventHandler _valueAddedServiceChanged;
        private int _addBuddyLimit;
        private int _createGroupLimit;
        private int _joinGroupLimit;
        private int _freeSmsMonthlySendCount;
        private readonly User _user;
        /// <summary>
        /// This is a public mutable struct field; callers read its nullable counts directly.
        /// </summary>
        public UserValueAddedService.FrequencyQuota Frequencyquota;
    }

    /// <summary>
    /// Holds static state shared by every user in the process. Call Clear before loading a new set,
    /// since SetVipQuota only appends.
    /// </summary>
    public static class VipServiceHelper
    {
        // Fields
        private const int vipLevelCount = 3;

        /// <summary>
        /// The 3 is only the initial capacity; the list can grow past it.
        /// </summary>
        private static readonly List<VipQuotastruct> _vipQuota = new List<VipQuotastruct>(3);

        /// <summary>
        /// Sorting by ascending id makes index 0 the lowest-id tier. The lookups below map index 0
        /// to sophomore, 1 to junior and 2 to senior.
        /// </summary>
        private static readonly VipServiceHelper.vipServiceCompare comp = new VipServiceHelper.vipServiceCompare();

        public class vipServiceCompare : IComparer<VipServiceHelper.VipQuotastruct>
        {
            public int Compare(VipServiceHelper.VipQuotastruct x, VipServiceHelper.VipQuotastruct y)
            {
                return x.id.CompareTo(y.id);
            }

        }

        public struct VipQuotastruct
        {
            public int id;
            public string name;
            public string addbuddy;
            public string creategroup;
            public string joingroup;
            public float scorespeed;
        }


        public static string GetAddBuddyLimitString(User user)
        {
            if (VipStages() >= 3)
            {
                return string.Format(Zenmevio.Client.Resource.StringTable.VipNotify.AddBuddy_VipDescription, _vipQuota[0].name
                    , _vipQuota[0].addbuddy, _vipQuota[1].name
                    , _vipQuota[1].addbuddy, _vipQuota[2].name, _vipQuota[2].addbuddy);
            }
            else if (VipStages() > 0)
            {
                // With one or more tiers loaded, VipStages returns 1, so execution reaches this
                // branch and the result is an empty string.
                return string.Empty;
            }
            else
            {
                // With no tiers loaded, fixed names and the counts 400, 500 and 600 fill the
                // resource's six placeholders.
                return string.Format(Zenmevio.Client.Resource.StringTable.VipNotify.AddBuddy_VipDescription, "会员", 400, "中级会员", 500
                    , "高级会员", 600);
            }
        }


        public static string GetCreateGroupLimitString(User user)
        {
            if (VipStages() >= 3)
            {
                return string.Format(Zenmevio.Client.Resource.StringTable.VipNotify.CreateGroup_VipDescription, _vipQuota[0].name
                    , _vipQuota[0].creategroup, _vipQuota[1].name
                    , _vipQuota[1].creategroup, _vipQuota[2].name, _vipQuota[2].creategroup);
            }
            else if (VipStages() > 0)
            {
                // Only the lowest-id tier's name and its group-creation count are described here.
                return string.Format("说明：{0}可以创建{1}个群。"
                    , _vipQuota[0].name, _vipQuota[0].creategroup);
            }
            else
            {
                // The no-tier fallback uses fixed names and the counts 3, 4 and 5.
                return string.Format(Zenmevio.Client.Resource.StringTable.VipNotify.CreateGroup_VipDescription, "会员", 3
                    , "中级会员", 4, "高级会员", 5);
            }
        }


        public static string GetJoinGroupLimitString(User user)
        {
            // The user argument is not used; the same resource text is returned for everyone.
            return Zenmevio.Client.Resource.StringTable.VipNotify.JoinGroup_VipDescription;
        }

        public static bool OnlyOneVipStage()
        {
            // This is true whenever at least one tier is loaded.
            return VipStages() == 1;
        }

        public static int VipStages()
        {
            // The result is 1 for any non-empty list, not the tier count, so three loaded tiers
            // still give 1.
            if (_vipQuota.Count > 0)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 当前真正的vip等级数量
        /// </summary>
        public static int RealVipStages()
        {
            return VipStages();
        }


        public static string GetVipDisplayName(VipLevel lvl)
        {
            if (_vipQuota.Count >= 3)
            {
                // With three or more tiers, the levels map to the first three sorted entries; any
                // further tiers are never shown.
                switch (lvl)
                {
                    case VipLevel.freshman:
                        return "普通用户";
                    case VipLevel.sophomore:
                        return _vipQuota[0].name;
                    case VipLevel.junior:
                        return _vipQuota[1].name;
                    case VipLevel.senior:
                        return _vipQuota[2].name;
                }
                return "普通用户";
            }
            else if (VipStages() > 0 && lvl != VipLevel.freshman)
            {
                // With one or two tiers, every non-freshman level gets the lowest-id tier's name.
                return _vipQuota[0].name;
            }
            return "普通用户";
        }
        /// <summary>
        ///  获取默认的VIP名称
        /// </summary>
        public static String GetVipDefaultDisplayName()
        {
            return "会员";
        }

        public static float GetVipScoreAccelerate(VipLevel lvl)
        {
            if (_vipQuota.Count >= 3)
            {
                // This uses the same index mapping as GetVipDisplayName, and freshman always gets
                // 0.
                switch (lvl)
                {
                    case VipLevel.freshman:
                        return Convert.ToSingle(0.0f);
                    case VipLevel.sophomore:
                        return _vipQuota[0].scorespeed;
                    case VipLevel.junior:
                        return _vipQuota[1].scorespeed;
                    case VipLevel.senior:
                        return _vipQuota[2].scorespeed;
                }
                return Convert.ToSingle(0.0f);
            }
            else if (VipStages() > 0 && lvl != VipLevel.freshman)
            {
                // With one or two tiers, every VIP level gets the lowest-id tier's multiplier.
                return _vipQuota[0].scorespeed;
            }
            return Convert.ToSingle(0.0f);

        }

        public static void SetVipQuota(XmlNode vipNode)
        {
            if (vipNode == null)
            {
                return;
            }
            VipQuotastruct vipQuota = new VipQuotastruct();
            int? tempId = XmlHelper.ReadXmlAttributeInt32(vipNode, "id");
            // A node without a readable id adds nothing.
            if (tempId == null)
            {
                return;
            }
            vipQuota.id = tempId.Value;
            vipQuota.name = XmlHelper.ReadXmlAttributeString(vipNode, "name");
            // The limits are kept as the raw attribute strings and go straight into the
            // description text.
            vipQuota.addbuddy = XmlHelper.ReadXmlAttributeString(vipNode, "max-buddies");
            vipQuota.creategroup = XmlHelper.ReadXmlAttributeString(vipNode, "max-groupadmin-count");
            vipQuota.joingroup = XmlHelper.ReadXmlAttributeString(vipNode, "max-joingroup-count");

            string scoreString = XmlHelper.ReadXmlAttributeString(vipNode, "score-speed");
            // If score-speed is missing or does not parse, TryParse sets scorespeed to 0.
            float.TryParse(scoreString, out vipQuota.scorespeed);

            // Adding a tier with an id already present keeps both entries.
            _vipQuota.Add(vipQuota);

            // The list is re-sorted after every add, so it stays ordered by id however the nodes
            // arrive.
            _vipQuota.Sort(comp);
        }

        public static void Clear()
        {
            // After clearing, display names, multipliers and limit text all fall back to their
            // no-tier values.
            _vipQuota.Clear();
        }
    }



}
