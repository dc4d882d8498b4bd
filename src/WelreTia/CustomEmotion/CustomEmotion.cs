/*
 * Wraps a MessageObject of type CE and exposes its string attributes as typed emoticon properties,
 * so an emoticon can be stored and sent as message XML. The constructor, the ShortCut setter and
 * FromXml keep the message Text equal to ShortCut. Clicks and ExpireDate are parsed once and
 * cached in nullable fields; setting either updates both the cache and the attribute. AddDateTime
 * exists only in memory and decides the order used by CompareTo.
 */
using System;
using System.Collections.Generic;

namespace WelreTia.CustomEmotion
{
    public class CustomEmotion : IComparable<CustomEmotion>
    {

        private MessageObject _msgObject;
        private DateTime _addDateTime;

        public CustomEmotion()
            : this(null)
        {
        }

        /// <summary>
        /// Null means the CLICKS attribute has not been parsed yet.
        /// </summary>
        private int? _clicks = null;//缓存Clicks
        private DateTime? _expireDate = null;//缓存ExpireDate

        public CustomEmotion(MessageObject msgObject)
        {

            if (msgObject != null)
            {
                _msgObject = msgObject;
            }
            else
            {
                // The parameterless constructor lands here with a fresh MessageObject.
                _msgObject = new MessageObject();
            }

            _msgObject.Type = MessageObjectType.CE;
            // Copies the SHORTCUT attribute into Text so the two agree from construction on.
            _msgObject.Text = ShortCut;
        }

        //快捷键
        public string ShortCut
        {
            get { return _msgObject.GetAttributeString("SHORTCUT"); }
            set
            {
                _msgObject.SetAttributeString("SHORTCUT", value);
                _msgObject.Text = value;
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _msgObject.GetAttributeString("NAME"); }
            set { _msgObject.SetAttributeString("NAME", value); }
        }

        public bool Animated
        {
            get
            {
                string s = _msgObject.GetAttributeString("ANIMATED");
                if (string.IsNullOrEmpty(s))
                {
                    return false;
                }

                // Only the exact string "1" counts as animated; "0", "true" or an empty value all
                // read as false.
                return s == "1";
            }

            set { _msgObject.SetAttributeString("ANIMATED", (value ? "1" : "0")); }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string Id
        {
            get
            {
                // Upper-cased on both read and write, so ids compare without regard to case.
                return _msgObject.GetAttributeString("ID").ToUpper();
            }
            set
            {
                _msgObject.SetAttributeString("ID", value.ToUpper());
            }
        }

        /// <summary>
        /// 被使用的次数
        /// 现在这个属性暂时只作为被点击的记录
        /// </summary>
        public int Clicks
        {
            get
            {
                if (_clicks != null)
                    return _clicks.Value;

                // Set before parsing so that an absent or unparsable attribute is cached as 0; for
                // example "abc" reads as 0 and is not parsed again.
                _clicks = 0;

                string sclicks = _msgObject.GetAttributeString("CLICKS");
                if (!string.IsNullOrEmpty(sclicks))
                {
                    int iClicks;
                    if (int.TryParse(sclicks, out iClicks))
                    {
                        _clicks = iClicks;
                    }
                }

                return _clicks.Value;
            }
            set
            {
                _clicks = value;
                _msgObject.SetAttributeString("CLICKS", value.ToString());
            }
        }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? ExpireDate
        {
            get
            {
                // Returns the cached value; a failed parse leaves the cache null, so the attribute
                // is parsed again on the next read.
                if (_expireDate != null)
                    return new DateTime?(_expireDate.Value);

                string sdate = _msgObject.GetAttributeString("EXPIREDATE");
                if (string.IsNullOrEmpty(sdate))
                {
                    return null;
                }
                try
                {
                    DateTime dateTime;
                    if (DateTime.TryParse(sdate, out dateTime))
                    {
                        _expireDate = dateTime;
                    }
                }
                catch
                {
                }

                return _expireDate;
            }
            set
            {
                _expireDate = value;
                if (value == null)
                {
                    // A null date is stored as an empty attribute, which the getter reads back as
                    // null.
                    _msgObject.SetAttributeString("EXPIREDATE", string.Empty);
                }
                else
                {
                    // Written in a fixed year-month-day 24-hour format that DateTime.TryParse
                    // reads back in the getter.
                    _msgObject.SetAttributeString("EXPIREDATE", value.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddDateTime
        {
            // Not written to the message object, so it is lost when the emoticon round-trips
            // through ToXML and FromXml.
            get { return _addDateTime; }
            set { _addDateTime = value; }
        }

        public static CustomEmotion FromXml(string xml)
        {
            MessageObject email = MessageObject.FromXML(xml);

            // Text is read before construction because the constructor overwrites it with the
            // SHORTCUT attribute; when non-empty it is written back through ShortCut, which also
            // updates that attribute.
            string shortCut = email.Text;

            CustomEmotion cemailX = new CustomEmotion(email);
            if (!string.IsNullOrEmpty(shortCut))
            {
                cemailX.ShortCut = shortCut;
            }
            return cemailX;
        }

        public string ToXML()
        {
            return _msgObject.ToXML();
        }
        /// <param name="ignore">true 忽略字段 false 保留字段</param>
        public string ToXML(List<string> fields, bool ignore)
        {
            return _msgObject.ToXML(fields, false);
        }

        /// <summary>
        /// Serializes through the filtered ToXML, passing NAME and ID as the field list.
        /// </summary>
        public string ToMessageXML()
        {
            var filterControls = new List<string>();
            filterControls.Add("NAME");
            filterControls.Add("ID");
            return ToXML(filterControls, false);
        }


        public override string ToString()
        {
            return ShortCut;
        }



        #region IComparable<CustomEmotion> 成员

        /// <summary>
        /// 按添加顺序排序
        /// 若添加的时间相同 按快捷键排序
        /// </summary>
        public int CompareTo(CustomEmotion other)
        {
            // Returns the negated comparison, so a sort puts the latest AddDateTime first. Ties
            // fall back to ShortCut ascending; for example "/b" and "/a" added at the same time
            // end up as "/a", "/b".
            int r = 0;
            if (other.AddDateTime == this.AddDateTime)
                r = string.Compare(other.ShortCut, this.ShortCut);
            else
                r = this.AddDateTime.CompareTo(other.AddDateTime);

            return -r;
        }

        #endregion
    }
}
