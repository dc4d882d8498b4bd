/*
 * Holds one OBJECT element as an enum Type, a dictionary of attributes and a text value, and
 * converts it to and from XML. FromXML builds an instance by reading every attribute and value
 * node in the string. ToXML writes TYPE first, followed by the stored attributes, optionally
 * filtered by a field list. Attribute keys are upper-cased on write and on lookup, and a private
 * lock guards the dictionary while it is changed or enumerated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelreTia
{
    /// <summary>
    /// Imps消息体
    /// </summary>
    public class MessageObject
    {
        private const string localName = @"OBJECT";

        private string _text = string.Empty;

        /// <summary>
        /// Keys stored through SetAttributeString are upper case, so "name" and "Name" land on the
        /// same entry "NAME".
        /// </summary>
        private Dictionary<string, string> _attributes = new Dictionary<string, string>();

        // 用于更改 _attributes 集合的同步锁。
        private object _syncObject = new object();

        private MessageObjectType _type;
        
        public Dictionary<string, string> Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public MessageObjectType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// 转换为Xml字符串
        /// </summary>
        /// <returns></returns>
        internal string ToXML()
        {
            return ToXML(null, true);
        }

        /// <summary>
        /// 转换为Xml字符串
        /// </summary>
        /// <param name="fields">字段名列表</param>
        /// <param name="ignore">如果为true，则忽略字段名列表中的项；否则，仅包含字段名列表中的项</param>
        /// <returns></returns>
        internal string ToXML(List<string> fields, bool ignore)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(sw);
            xmlWriter.WriteStartElement(localName);
            // TYPE always comes from the Type property, which is why the loop below skips any
            // "TYPE" key in the dictionary.
            xmlWriter.WriteAttributeString("TYPE", this.Type.ToString());

            // Holding the same lock as SetAttributeString stops another thread from adding a key
            // while the loop enumerates them.
            lock (_syncObject)
            {
                foreach (var key in this.Attributes.Keys)
                {
                    // With attributes A, B and C and fields [B]: a null list writes all three,
                    // ignore true writes A and C, and ignore false writes only B.
                    if (key != "TYPE" && (fields == null ||
                        (!fields.Contains(key) && ignore == true) ||
                        (fields.Contains(key) && !ignore)))
                    {
                        xmlWriter.WriteAttributeString(key, this.GetAttributeString(key));
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                // WriteString escapes markup characters, so Text is emitted as element content
                // rather than as nested XML.
                xmlWriter.WriteString(this.Text);
            }

            xmlWriter.WriteEndElement();

            return sw.ToString();
        }

        public static MessageObject FromXML(string xml)
        {
            MessageObject result = new MessageObject();

            using (StringReader sr = new StringReader(xml))
            using (XmlTextReader reader = new XmlTextReader(sr))
            {
                // DTDs are ignored and no resolver is set, so no external DTD or entity is loaded
                // while parsing.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    // 读取对象属性
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            // The attribute name is matched case-insensitively. The upper-cased
                            // value must equal a member name exactly, and Enum.Parse then ignores
                            // case. A value that fails this check is kept as an ordinary attribute
                            // under "TYPE", which ToXML leaves out.
                            if (reader.Name.ToLower() == "type" && Enum.IsDefined(typeof(MessageObjectType), reader.Value.ToUpper()))
                            {
                                result.Type = (MessageObjectType)Enum.Parse(typeof(MessageObjectType), reader.Value, true);
                            }
                            else
                            {
                                // Attributes of every element in the string go into one
                                // dictionary, so a later element with the same attribute name
                                // overwrites an earlier value.
                                result.SetAttributeString(reader.Name.ToUpper(), reader.Value);
                            }
                        }
                    }
                    else if (reader.HasValue)//读取值
                    {
                        // Any attribute-less node with a value, such as text or whitespace,
                        // overwrites Text, so the last one read wins.
                        result.Text = reader.Value;                   
                    }
               }
            }

            return result;
        }

        internal string GetAttributeString(string key)
        {
            // A missing key yields an empty string rather than null or an exception.
            if (this.Attributes.ContainsKey(key.ToUpper()))
            {
                return this.Attributes[key.ToUpper()];
            }

            return string.Empty;
        }

        internal void SetAttributeString(string key, string value)
        {
            lock (_syncObject)
            {
                if (this.Attributes.ContainsKey(key.ToUpper()))
                {
                    this.Attributes[key.ToUpper()] = value;
                }
                else
                {
                    this.Attributes.Add(key.ToUpper(), value);
                }
            }
        }

    }
}
