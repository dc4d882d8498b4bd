/*
 * Holds one multimedia message: header text fields, the sender, a list of recipient contacts, one
 * presentation content and an ordered list of sub-contents, all MMSContent items. Callers fill the
 * fields and lists, and Verify checks that every required field is present and that each content
 * item passes MMSContent.Verify. BuildMessageBody and BuildMessageBody2 both run Verify first and
 * return null on failure. They then turn the message into a "message" XML body, one through an
 * XmlWriter and one by escaped string concatenation. Both take the size attribute from GetSize and
 * stamp the current local time instead of SendDate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Zenmevio.Utils;
using System.IO;
using Utils = Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// A new instance has Type "mms" and two empty lists, with every other field null, so Verify
    /// rejects it until the caller sets the required values.
    /// </summary>
    public class MMS
    {
        #region member

        string _GUID;

        string _Title;        

        /// <summary>
        /// The default "mms" satisfies Verify's non-empty Type check unless a caller overwrites it.
        /// Both builders write it as the type attribute.
        /// </summary>
        string _Type = "mms";

        /// <summary>
        /// Verify does not look at the checksum, so it can reach the builders as null and is
        /// written exactly as given.
        /// </summary>
        string _Checksum;

        string _SenderMobileNo;

        string _SenderNickname;

        string _Subject;

        string _ContentType;

        string _Charset;

        /// <summary>
        /// Verify only requires this to be non-null, so an empty string passes. Neither builder
        /// reads it.
        /// </summary>
        string _SendDate;

        /// <summary>
        /// This list is exposed by reference through Sendees and filled by callers. Verify needs at
        /// least one entry, and each entry becomes one user element carrying its InternalId.
        /// </summary>
        List<Contact> _Sendees = new List<Contact>();

        /// <summary>
        /// Verify requires this to be non-null and valid. It is written first inside
        /// MMSSubmitMessage, and GetSize leaves it out.
        /// </summary>
        MMSContent _PresentationContent;

        /// <summary>
        /// May be empty. Items are written in list order after the presentation content, and only
        /// their Data lengths make up Size.
        /// </summary>
        List<MMSContent> _SubContents = new List<MMSContent>();

        #endregion

        #region property

        public string GUID
        {
            get
            {
                return _GUID;
            }

            set
            {
                _GUID = value;
            }
        }
    
        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                _Title = value;
            }
        }

        public string Type
        {
            get
            {
                return _Type;
            }

            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// 整个MMS的数据包大小。
        /// </summary>
        public long Size
        {
            // The size is recomputed on every read and not cached, so it reflects any later change
            // to SubContents or their Data.
            get
            {
                return GetSize();
            }
        }

        public string Checksum
        {
            get
            {
                return _Checksum;
            }

            set
            {
                _Checksum = value;
            }
        }

        public string SenderMobileNo
        {
            get
            {
                return _SenderMobileNo;
            }

            set
            {
                _SenderMobileNo = value;
            }
        }

        public string SenderNickname
        {
            get
            {
                return _SenderNickname;
            }

            set
            {
                _SenderNickname = value;
            }
        }

        public string Subject
        {
            get
            {
                return _Subject;
            }

            set
            {
                _Subject = value;
            }
        }

        public string ContentType
        {
            get
            {
                return _ContentType;
            }

            set
            {
                _ContentType = value;
            }
        }

        public string Charset
        {
            get
            {
                return _Charset;
            }

            set
            {
                _Charset = value;
            }
        }

        public string SendDate
        {
            get
            {
                return _SendDate;
            }

            set
            {
                _SendDate = value;
            }
        }

        /// <summary>
        /// There is no setter, so callers change the recipients by adding to or removing from this
        /// same list instance.
        /// </summary>
        public List<Contact> Sendees
        {
            get
            {
                return _Sendees;
            }
        }        

        public MMSContent PresentationContent
        {
            get
            {
                return _PresentationContent;
            }

            set
            {
                _PresentationContent = value;
            }
        }

        /// <summary>
        /// Like Sendees, this list can only be mutated in place. Its order is the order of the
        /// SubContent elements in the output.
        /// </summary>
        public List<MMSContent> SubContents
        {
            get
            {
                return _SubContents;
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Sums Data.Length, which counts UTF-16 characters rather than bytes, over the
        /// sub-contents only. The presentation content is not counted. For example, two items with
        /// 100 and 250 characters give 350.
        /// </summary>
        private long GetSize()
        {
            long size = 0;
            for (int i = 0; i < _SubContents.Count; i++)
            {
                size += _SubContents[i].Data.Length;
            }

            return size;
        }

        /// <summary>
        /// Every content item must pass MMSContent.Verify, the presentation content included. An
        /// empty SubContents list is accepted. SendDate only has to be non-null, and Title and
        /// Checksum are not checked at all.
        /// </summary>
        public static bool Verify(MMS mms)
        {
            // Returns before any member is touched, so a null message gives false instead of
            // throwing.
            if (mms == null)
            {
                return false;
            }

            // The checks stop at the first failure, and every failure gives the same false, so the
            // caller cannot tell which field or item was rejected.
            if (!MMSContent.Verify(mms.PresentationContent))
            {
                return false;
            }

            for (int i = 0; i < mms.SubContents.Count; i++)
            {
                if (!MMSContent.Verify(mms.SubContents[i]))
                {
                    return false;
                }
            }

            // Reads the backing fields directly. These equal the properties, because the accessors
            // do no conversion. Each string field here must be both non-null and non-empty.
            if (string.IsNullOrEmpty(mms._GUID) ||
                string.IsNullOrEmpty(mms._Type) ||
                string.IsNullOrEmpty(mms._SenderMobileNo) ||
                string.IsNullOrEmpty(mms._SenderNickname) ||
                string.IsNullOrEmpty(mms._Subject) ||
                string.IsNullOrEmpty(mms._ContentType) ||
                string.IsNullOrEmpty(mms._Charset) ||
                mms._SendDate == null ||
                mms._Sendees.Count == 0 ||
                mms._PresentationContent == null)
            {
                return false;
            }
            

            return true;
        }

        /// <summary>
        /// Returns null when Verify fails or when writing throws. The exception is swallowed
        /// without logging.
        /// </summary>
        public static string BuildMessageBody(MMS mms)
        {
            // Running Verify first lets the writer dereference PresentationContent, the sendees
            // and the required strings without further null checks.
            if (!Verify(mms))
            {
                return null;
            }

            try
            {
                // The XML text is collected in memory, and ToString is called inside the using
                // block, before the writer is disposed.
                using (StringWriter sw = new StringWriter())
                {
                    // The delegate writes the attributes and children of a "message" root element.
                    // Attributes must come before the first WriteStartElement or the XmlWriter
                    // throws.
                    XmlHelper.CreateXmlWriterForSipMessage(sw, null,
                        delegate(XmlWriter writer, object context)
                        {
                            // The attribute order is id, type, title, size, send-date, checksum.
                            // Title is not checked by Verify, so it may be written from a null
                            // value.
                            writer.WriteAttributeString("id", mms._GUID);
                            writer.WriteAttributeString("type", mms._Type);
                            writer.WriteAttributeString("title", mms._Title);
                            // The size attribute is the sum of the sub-content Data lengths. For
                            // example, items of 100 and 250 characters give size="350".
                            writer.WriteAttributeString("size", mms.Size.ToString());
                            // The send date is the current local time in the current culture's
                            // format, not the SendDate property.
                            writer.WriteAttributeString("send-date",DateTime.Now.ToString());
                            writer.WriteAttributeString("checksum", mms._Checksum);

                            // The sender element carries the mobile number and the nickname. The
                            // attribute name "nickename" is spelled the same way in
                            // BuildMessageBody2, so both builders produce the same attribute.
                            writer.WriteStartElement("sender");
                            writer.WriteAttributeString("mobileno", mms._SenderMobileNo);
                            writer.WriteAttributeString("nickename", mms._SenderNickname);
                            writer.WriteEndElement();

                            writer.WriteStartElement("sendees");
                            // Writes one user element per list entry, in order. A contact added
                            // twice appears twice.
                            foreach (Contact c in mms._Sendees)
                            {
                                writer.WriteStartElement("user");
                                writer.WriteAttributeString("userid", c.InternalId);
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();

                            // Unlike BuildMessageBody2, there is no Content wrapper and the MMS
                            // ContentType is not written.
                            writer.WriteStartElement("MMSSubmitMessage");
                                writer.WriteStartElement("Subject");
                                writer.WriteString(mms._Subject);
                                writer.WriteEndElement();

                                writer.WriteStartElement("Charset");
                                writer.WriteString(mms._Charset);
                                writer.WriteEndElement();

                                // The child order is ContentType, Charset, ContentID,
                                // ContentLocation, Data. Each SubContent below repeats the same
                                // order.
                                writer.WriteStartElement("PresentationContent");
                                    writer.WriteStartElement("ContentType");
                                    writer.WriteString(mms.PresentationContent.Type);
                                    writer.WriteEndElement();

                                    writer.WriteStartElement("Charset");
                                    writer.WriteString(mms.PresentationContent.Charset);
                                    writer.WriteEndElement();

                                    writer.WriteStartElement("ContentID");
                                    writer.WriteString(mms.PresentationContent.ID);
                                    writer.WriteEndElement();

                                    writer.WriteStartElement("ContentLocation");
                                    writer.WriteString(mms.PresentationContent.Loaction);
                                    writer.WriteEndElement();

                                    writer.WriteStartElement("Data");
                                    // WriteString escapes markup characters in the data, so the
                                    // payload cannot break the surrounding elements.
                                    writer.WriteString(mms.PresentationContent.Data);
                                    writer.WriteEndElement();
                                writer.WriteEndElement();

                                // An empty SubContents list writes no SubContent elements at all,
                                // and Verify still accepts it.
                                foreach (MMSContent m in mms.SubContents)
                                {
                                    writer.WriteStartElement("SubContent");
                                        writer.WriteStartElement("ContentType");
                                        writer.WriteString(m.Type);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("Charset");
                                        writer.WriteString(m.Charset);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("ContentID");
                                        writer.WriteString(m.ID);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("ContentLocation");
                                        writer.WriteString(m.Loaction);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("Data");
                                        writer.WriteString(m.Data);
                                        writer.WriteEndElement();
                                    writer.WriteEndElement();
                                }
                            writer.WriteEndElement();

                        }, "message");

                    // The string is returned from inside the try, so only failures reach the final
                    // return null.
                    return sw.ToString();
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Builds the same kind of body by string concatenation. Failures are logged, and null is
        /// returned.
        /// </summary>
        public static string BuildMessageBody2(MMS mms)
        {
            // As in BuildMessageBody, Verify guarantees the values dereferenced below are present.
            if (!Verify(mms))
            {
                return null;
            }

            // Starts with 92160 characters of capacity so typical media payloads in Data can be
            // appended without repeated buffer growth.
            StringBuilder xml = new StringBuilder(92160);
            try
            {
                // Values are XML-escaped before insertion. The send date is built as the short
                // date, a hyphen and the short time, all in the current culture.
                xml.AppendFormat("<message id=\"{0}\" type=\"{1}\" title=\"{2}\" size=\"{3}\" send-date=\"{4}\" checksum=\"{5}\">",
                StringHelper.EncodString(mms._GUID),
                StringHelper.EncodString(mms._Type),
                StringHelper.EncodString(mms._Title),
                mms.Size.ToString(),
                StringHelper.EncodString(DateTime.Now.ToShortDateString() + "-" + DateTime.Now.ToShortTimeString()),
                StringHelper.EncodString(mms._Checksum));

                // The sender is written as a self-closing element with the same two attributes as
                // in BuildMessageBody.
                xml.AppendFormat("<sender mobileno=\"{0}\" nickename=\"{1}\" />",
                    StringHelper.EncodString(mms._SenderMobileNo),
                    StringHelper.EncodString(mms._SenderNickname));

                xml.Append("<sendees>");

                // Each recipient becomes one self-closing user element, in list order, with its
                // InternalId escaped.
                foreach (Contact c in mms._Sendees)
                {
                    xml.AppendFormat("<user userid=\"{0}\" />", StringHelper.EncodString(c.InternalId));
                }

                xml.Append("</sendees>");

                xml.Append("<MMSSubmitMessage>");
                xml.AppendFormat("<Subject>{0}</Subject>", StringHelper.EncodString(mms._Subject));
                // In this variant the Charset, ContentType, presentation content and sub-contents
                // all sit inside a Content element.
                xml.Append("<Content>");
                // Inside Content, the message-level Charset and ContentType come first, then the
                // presentation content, then the sub-contents.
                xml.AppendFormat("<Charset>{0}</Charset>", StringHelper.EncodString(mms._Charset));
                xml.AppendFormat("<ContentType>{0}</ContentType>", StringHelper.EncodString(mms._ContentType));
                xml.Append("<PresentationContent>");
                xml.AppendFormat("<ContentType>{0}</ContentType>", StringHelper.EncodString(mms.PresentationContent.Type));
                xml.AppendFormat("<Charset>{0}</Charset>", StringHelper.EncodString(mms.PresentationContent.Charset));
                xml.AppendFormat("<ContentID>{0}</ContentID>", StringHelper.EncodString(mms.PresentationContent.ID));
                xml.AppendFormat("<ContentLocation>{0}</ContentLocation>", StringHelper.EncodString(mms.PresentationContent.Loaction));
                xml.AppendFormat("<Data>{0}</Data>", StringHelper.EncodString(mms.PresentationContent.Data));
                xml.Append("</PresentationContent>");
                // Each item adds one SubContent with the same five children as the presentation
                // content, all escaped.
                foreach (MMSContent mmsContent in mms.SubContents)
                {
                    xml.Append("<SubContent>");
                    xml.AppendFormat("<ContentType>{0}</ContentType>", StringHelper.EncodString(mmsContent.Type));
                    xml.AppendFormat("<Charset>{0}</Charset>", StringHelper.EncodString(mmsContent.Charset));
                    xml.AppendFormat("<ContentID>{0}</ContentID>", StringHelper.EncodString(mmsContent.ID));
                    xml.AppendFormat("<ContentLocation>{0}</ContentLocation>", StringHelper.EncodString(mmsContent.Loaction));
                    xml.AppendFormat("<Data>{0}</Data>", StringHelper.EncodString(mmsContent.Data));
                    xml.Append("</SubContent>");
                }
                // The closing tags must mirror the opening order (Content, MMSSubmitMessage,
                // message) so the result has a single well-formed root.
                xml.Append("</Content>");
                xml.Append("</MMSSubmitMessage>");
                xml.Append("</message>");

                return xml.ToString();
            }
            catch (Exception ex)
            {
                // Any exception while building is logged here, and control then falls through to
                // return null.
                Utils.ClientLogger.WriteException(ex);
            }

            return null;
        }

        #endregion
    }
}
