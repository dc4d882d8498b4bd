/*
 * Builds a log header record and serializes it as indented UTF-8 XML. LogHeader holds a version
 * string, free-form extra data, and two nested groups, MachineEnvironment and AppEnvironment.
 * Those groups are exposed through getter-only properties, so callers fill them in place rather
 * than replace them. ToArray walks the values in a fixed order and writes a LogHeader root with
 * TimeStamp, Version, MachineEnv, AppEnv and ExtData children, skipping any field that is null,
 * empty or zero. ToString decodes the same bytes back to text, and all three types have internal
 * constructors, so instances come only from inside this assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;

namespace Zenmevio.Client.Logger
{
    public class LogHeader
    {
        private DateTime _TimeStamp;
        private String _Version = String.Empty;
        /// <summary>
        /// Created with the header and never replaced, because MachineEnv has no setter; ToArray
        /// reads it without a null check.
        /// </summary>
        private MachineEnvironment _MachineEnv = new MachineEnvironment();
        private AppEnvironment _appEnv = new AppEnvironment();
        /// <summary>
        /// ToArray writes this as CDATA; a null or empty value leaves the ExtData element out.
        /// </summary>
        private String _ExtData = String.Empty;

        /// <summary>
        /// Internal, so only code in this assembly can create a header.
        /// </summary>
        internal LogHeader()
        {
        }

        public DateTime TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                _TimeStamp = value;
            }
        }

        public String Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }

        public MachineEnvironment MachineEnv
        {
            get
            {
                return _MachineEnv;
            }
        }

        public AppEnvironment AppEnv
        {
            get
            {
                return _appEnv;
            }
        }

        public String ExtData
        {
            get
            {
                return _ExtData;
            }
            set
            {
                _ExtData = value;
            }
        }


        /// <summary>
        /// Decodes the UTF-8 bytes from ToArray, so the text is exactly the XML serialization,
        /// including its indentation and line breaks.
        /// </summary>
        public override String ToString()
        {
            return Encoding.UTF8.GetString(ToArray());
        }

        /// <summary>
        /// Builds the XML into a memory stream and returns its bytes. WriteStartDocument is not
        /// called, so the output has no XML declaration and begins directly with the LogHeader
        /// element. Each WriteStartElement must be matched by its WriteEndElement in order, or the
        /// tree nests wrongly.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] data;
            using (MemoryStream sw = new MemoryStream())
            {
                XmlTextWriter xmlWriter = new XmlTextWriter(sw, Encoding.UTF8);
                // Indented formatting puts each child element on its own line, which ToString then
                // returns as multi-line text.
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartElement("LogHeader");

                xmlWriter.WriteStartElement("TimeStamp");
                // Written unconditionally with the current clock, formatted by DateTime.ToString
                // using the current culture's default date and time pattern.
                xmlWriter.WriteString(DateTime.Now.ToString());
                xmlWriter.WriteEndElement();

                // Null and empty both skip the element, so an unset version produces no Version
                // tag at all.
                if (!String.IsNullOrEmpty(Version))
                {
                    xmlWriter.WriteStartElement("Version");
                    xmlWriter.WriteString(_Version);
                    xmlWriter.WriteEndElement();
                }

                // The MachineEnv wrapper is always written; when every inner field is unset it
                // ends up as an empty element.
                xmlWriter.WriteStartElement("MachineEnv");

                if (!String.IsNullOrEmpty(MachineEnv.OS))
                {
                    xmlWriter.WriteStartElement("OS");
                    xmlWriter.WriteString(MachineEnv.OS);
                    xmlWriter.WriteEndElement();
                }

                if (!String.IsNullOrEmpty(MachineEnv.Language))
                {
                    xmlWriter.WriteStartElement("Language");
                    xmlWriter.WriteString(MachineEnv.Language);
                    xmlWriter.WriteEndElement();
                }

                if (!String.IsNullOrEmpty(MachineEnv.IE))
                {
                    xmlWriter.WriteStartElement("IE");
                    xmlWriter.WriteString(MachineEnv.IE);
                    xmlWriter.WriteEndElement();
                }

                // Zero counts as unset: a MemorySize of 4096 writes a MemorySize element with text
                // 4096, while 0 writes nothing.
                if (MachineEnv.MemorySize != 0)
                {
                    xmlWriter.WriteStartElement("MemorySize");
                    xmlWriter.WriteString(MachineEnv.MemorySize.ToString());
                    xmlWriter.WriteEndElement();
                }

                // An empty list writes no IpList wrapper; otherwise each entry becomes its own Ip
                // child in list order, with duplicates kept.
                if (MachineEnv.IpList.Count > 0)
                {
                    xmlWriter.WriteStartElement("IpList");
                    foreach (String ipStr in MachineEnv.IpList)
                    {
                        xmlWriter.WriteStartElement("Ip");
                        xmlWriter.WriteString(ipStr);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                }

                // OwnerGroups can be replaced through its setter, so it must not be null when
                // ToArray runs or reading Count throws.
                if (MachineEnv.OwnerGroups.Count > 0)
                {
                    xmlWriter.WriteStartElement("OwnerGroups");
                    foreach (String groupStr in MachineEnv.OwnerGroups)
                    {
                        xmlWriter.WriteStartElement("Group");
                        xmlWriter.WriteString(groupStr);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();        // closing MachineEnv tag

                // Like MachineEnv, the AppEnv wrapper is always present even when all of its
                // fields are empty.
                xmlWriter.WriteStartElement("AppEnv");
                if (!String.IsNullOrEmpty(AppEnv.AppName))
                {
                    xmlWriter.WriteStartElement("AppName");
                    xmlWriter.WriteString(AppEnv.AppName);
                    xmlWriter.WriteEndElement();
                }

                if (!String.IsNullOrEmpty(AppEnv.Version))
                {
                    xmlWriter.WriteStartElement("AppVerion");
                    xmlWriter.WriteString(AppEnv.Version);
                    xmlWriter.WriteEndElement();
                }

                // Modules can also be replaced through its setter, so it must be a non-null list
                // when ToArray runs.
                if (AppEnv.Modules.Count > 0)
                {
                    xmlWriter.WriteStartElement("Modules");
                    foreach (String item in AppEnv.Modules)
                    {
                        xmlWriter.WriteStartElement("Module");
                        xmlWriter.WriteString(item);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                }
                // Closes AppEnv before ExtData is written, so ExtData becomes a direct child of
                // LogHeader.
                xmlWriter.WriteEndElement();


                // CDATA lets ExtData carry markup characters without escaping. Any "]]>" inside it
                // becomes "?]>" so the CDATA section cannot end early.
                if (!String.IsNullOrEmpty(ExtData))
                {
                    xmlWriter.WriteStartElement("ExtData");
                    xmlWriter.WriteCData(ExtData.Replace("]]>", "?]>"));
                    xmlWriter.WriteEndElement();
                }

                // Closes the LogHeader root element.
                xmlWriter.WriteEndElement();
                // Flush pushes buffered writer output into the memory stream; reading sw before
                // this could give a truncated or empty array.
                xmlWriter.Flush();

                // MemoryStream.ToArray copies the contents, so the returned bytes stay valid after
                // the using block disposes the stream.
                data = sw.ToArray();
            }

            return data;
        }

        /// <summary>
        /// Holds machine details for the header; ToArray reads only OS, Language, IE, MemorySize,
        /// IpList and OwnerGroups from it.
        /// </summary>
        public class MachineEnvironment
        {
            private String _OS = String.Empty;
            private String _Language = String.Empty;
            private List<String> _IpList = new List<string>();
            private List<String> _OwnerGroups = new List<string>();
            private String _IE = String.Empty;
            private UInt32 _MemorySize = 0;
            private String _VideoCard = String.Empty;
            /// <summary>
            /// Starts as null, while the other string fields start empty.
            /// </summary>
            private String _HostName = null;

            internal MachineEnvironment()
            {
            }

            public String OS
            {
                get
                {
                    return _OS;
                }
                set
                {
                    _OS = value;
                }
            }

            public String Language
            {
                get
                {
                    return _Language;
                }
                set
                {
                    _Language = value;
                }
            }

            public String IE
            {
                get
                {
                    return _IE;
                }
                set
                {
                    _IE = value;
                }
            }

            public UInt32 MemorySize
            {
                get
                {
                    return _MemorySize;
                }
                set
                {
                    _MemorySize = value;
                }
            }

            public String VideoCard
            {
                get
                {
                    return _VideoCard;
                }
                set
                {
                    _VideoCard = value;
                }
            }

            public String  HostName
            {
                get
                {
                    return _HostName;
                }
                set
                {
                    _HostName = value;
                }
            }

            /// <summary>
            /// Getter only: callers add addresses to the existing list instead of replacing it.
            /// </summary>
            public List<String> IpList
            {
                get
                {
                    return _IpList;
                }
            }

            public List<String> OwnerGroups
            {
                get
                {
                    return _OwnerGroups;
                }
                set
                {
                    _OwnerGroups = value;                    
                }
            }
        }

        /// <summary>
        /// Holds application details; ToArray writes AppName, Version (under the element name
        /// AppVerion) and Modules.
        /// </summary>
        public class AppEnvironment
        {
            private String _name = String.Empty;
            private String _version = String.Empty;
            private List<String> _modules = new List<string>();

            internal AppEnvironment()
            {
            }

            public String AppName
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            public String Version
            {
                get
                {
                    return _version;
                }
                set
                {
                    _version = value;
                }
            }

            public List<String> Modules
            {
                get
                {
                    return _modules;
                }
                set
                {
                    _modules = value;
                }
            }
        }
    }
}
