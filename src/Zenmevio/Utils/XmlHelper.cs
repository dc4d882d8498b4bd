using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Reads and writes the XML of the SIPC message bodies and of the settings files. Readers
    /// take a missing node or attribute as "no value": an empty string, null or the given
    /// default. Flags are written as "1"/"0" and read from "1"/"0" or "true"/"false".
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Writes the content of a message body; context is the object handed to the writer.
        /// </summary>
        public delegate void WriteXmlContentDelegate(XmlWriter writer, object context);

        /// <summary>
        /// Writes a message body or a whole document, without a context.
        /// </summary>
        public delegate void WriteXmlDelegate(XmlWriter writer);

        #region message bodies
        private static XmlWriterSettings BodySettings
        {
            get
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.ConformanceLevel = ConformanceLevel.Document;
                return settings;
            }
        }

        /// <summary>
        /// Writes a request body: an "args" element around what the delegate writes.
        /// </summary>
        public static void CreateXmlWriterForSipRequest(TextWriter textWriter, object context, WriteXmlContentDelegate writeContent)
        {
            CreateXmlWriterForSipMessage(textWriter, context, writeContent, "args");
        }

        public static void CreateXmlWriterForSipRequest(TextWriter textWriter, object context, WriteXmlDelegate writeContent)
        {
            CreateXmlWriterForSipMessage(textWriter, context, delegate(XmlWriter writer, object c) { writeContent(writer); }, "args");
        }

        public static void CreateXmlWriterForSipMessage(TextWriter textWriter, object context, WriteXmlDelegate writeContent, string rootName)
        {
            CreateXmlWriterForSipMessage(textWriter, context, delegate(XmlWriter writer, object c) { writeContent(writer); }, rootName);
        }

        /// <summary>
        /// Writes a message body: a "message" element, whose attributes and children the
        /// delegate writes.
        /// </summary>
        public static void CreateXmlWriterForSipMessage(TextWriter textWriter, object context, WriteXmlContentDelegate writeContent)
        {
            CreateXmlWriterForSipMessage(textWriter, context, writeContent, "message");
        }

        /// <summary>
        /// Writes a message body: a rootName element, whose attributes and children the
        /// delegate writes. The text goes to textWriter without an XML declaration.
        /// </summary>
        public static void CreateXmlWriterForSipMessage(TextWriter textWriter, object context, WriteXmlContentDelegate writeContent, string rootName)
        {
            using (XmlWriter writer = XmlWriter.Create(textWriter, BodySettings))
            {
                writer.WriteStartElement(rootName);
                if (writeContent != null)
                {
                    writeContent(writer, context);
                }
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Replaces the content of doc with what the delegate writes.
        /// </summary>
        public static void SaveXmlDocumentByDelegate(XmlDocument doc, WriteXmlDelegate writeDocument)
        {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            using (XmlWriter writer = XmlWriter.Create(text, BodySettings))
            {
                writeDocument(writer);
                writer.Flush();
            }
            doc.LoadXml(text.ToString());
        }

        /// <summary>
        /// Writes the attribute only when value is neither null nor empty.
        /// </summary>
        public static void WriteAttributeStringNotEmpty(XmlWriter writer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteAttributeString(name, value);
            }
        }
        #endregion

        #region attributes
        private static string GetAttributeValue(XmlNode node, string name)
        {
            if (node == null || node.Attributes == null)
            {
                return null;
            }
            XmlAttribute attr = node.Attributes[name];
            return attr == null ? null : attr.Value;
        }

        public static string ReadXmlAttributeString(this XmlNode node, string name)
        {
            return GetAttributeValue(node, name) ?? string.Empty;
        }

        /// <summary>
        /// As ReadXmlAttributeString; with trim, white space around the value is dropped.
        /// </summary>
        public static string ReadXmlAttributeString(this XmlNode node, string name, bool trim)
        {
            string value = ReadXmlAttributeString(node, name);
            return trim ? value.Trim() : value;
        }

        public static int? ReadXmlAttributeInt32(this XmlNode node, string name)
        {
            int value;
            string text = GetAttributeValue(node, name);
            if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        public static int ReadXmlAttributeInt32(this XmlNode node, string name, int defaultValue)
        {
            return ReadXmlAttributeInt32(node, name) ?? defaultValue;
        }

        public static long? ReadXmlAttributeInt64(this XmlNode node, string name)
        {
            long value;
            string text = GetAttributeValue(node, name);
            if (text != null && long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        public static long ReadXmlAttributeInt64(this XmlNode node, string name, long defaultValue)
        {
            return ReadXmlAttributeInt64(node, name) ?? defaultValue;
        }

        public static bool? ReadXmlAttributeBoolean(this XmlNode node, string name)
        {
            return ParseBool(GetAttributeValue(node, name));
        }

        public static bool ReadXmlAttributeBoolean(this XmlNode node, string name, bool defaultValue)
        {
            return ReadXmlAttributeBoolean(node, name) ?? defaultValue;
        }

        public static DateTime? ReadXmlAttributeDateTime(this XmlNode node, string name)
        {
            DateTime value;
            string text = GetAttributeValue(node, name);
            if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, out value))
            {
                return value;
            }
            return null;
        }

        public static DateTime ReadXmlAttributeDateTime(this XmlNode node, string name, DateTime defaultValue)
        {
            return ReadXmlAttributeDateTime(node, name) ?? defaultValue;
        }

        /// <summary>
        /// Reads an enum value of defaultValue's type, given by number or by name.
        /// </summary>
        public static object ReadXmlAttributeEnum(this XmlNode node, string name, Enum defaultValue)
        {
            object value = ParseEnum(defaultValue.GetType(), GetAttributeValue(node, name));
            return value ?? defaultValue;
        }

        /// <summary>
        /// Sets the attribute, adding it when the node lacks it.
        /// </summary>
        public static void SetNodeAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attr = node.Attributes[name];
            if (attr == null)
            {
                XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
                attr = doc.CreateAttribute(name);
                node.Attributes.Append(attr);
            }
            attr.Value = value ?? string.Empty;
        }

        public static void SetNodeAttributeInt32(XmlNode node, string name, int value)
        {
            SetNodeAttribute(node, name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetNodeAttributeBool(XmlNode node, string name, bool value)
        {
            SetNodeAttribute(node, name, value ? "1" : "0");
        }
        #endregion

        #region elements
        /// <summary>
        /// Adds a new element of that name as the last child of parent (or as the root of a
        /// document) and returns it.
        /// </summary>
        public static XmlElement AppendChildElement(XmlNode parent, string name)
        {
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement element = doc.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Returns the node at the "/"-separated element path under doc, adding each missing
        /// element on the way.
        /// </summary>
        public static XmlNode MakeSureChildPathExists(XmlDocument doc, string xpath)
        {
            XmlNode node = doc;
            foreach (string name in xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                XmlNode child = node.SelectSingleNode(name);
                if (child == null)
                {
                    child = AppendChildElement(node, name);
                }
                node = child;
            }
            return node;
        }

        /// <summary>
        /// The text of a setting: the child element of that name under config, else the
        /// attribute of that name, else null.
        /// </summary>
        public static string ReadString(XmlNode config, string name)
        {
            if (config == null)
            {
                return null;
            }
            foreach (XmlNode child in config.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                {
                    return child.InnerText;
                }
            }
            return GetAttributeValue(config, name);
        }

        public static bool? ReadBool(XmlNode config, string name)
        {
            return ParseBool(ReadString(config, name));
        }

        public static int? ReadInt(XmlNode config, string name)
        {
            int value;
            string text = ReadString(config, name);
            if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        public static T? ReadEnum<T>(XmlNode config, string name) where T : struct
        {
            object value = ParseEnum(typeof(T), ReadString(config, name));
            return value == null ? (T?)null : (T)value;
        }

        /// <summary>
        /// The texts of the child elements of the setting's element, or null when it is missing.
        /// </summary>
        public static string[] ReadStringArray(XmlNode config, string name)
        {
            if (config == null)
            {
                return null;
            }
            foreach (XmlNode child in config.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                {
                    List<string> items = new List<string>();
                    foreach (XmlNode item in child.ChildNodes)
                    {
                        if (item.NodeType == XmlNodeType.Element)
                        {
                            items.Add(item.InnerText);
                        }
                    }
                    return items.ToArray();
                }
            }
            return null;
        }
        #endregion

        private static bool? ParseBool(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = text.Trim();
            bool value;
            if (text == "1")
            {
                return true;
            }
            if (text == "0")
            {
                return false;
            }
            if (bool.TryParse(text, out value))
            {
                return value;
            }
            return null;
        }

        private static object ParseEnum(Type enumType, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            text = text.Trim();
            int number;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return Enum.ToObject(enumType, number);
            }
            try
            {
                return Enum.Parse(enumType, text, true);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
