/*
 * Reads a vCard file line by line and builds a Contacts XML string in the same element layout as
 * the Outlook importer. GetContactsXML checks that the first line contains BEGIN:VCARD, then scans
 * each later line for a fixed set of property prefixes and keeps each value in a local string.
 * ReverseSplitString turns a structured ADR value into one address string. At most one Contact
 * element is written per file, and only when a name was found.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Zenmevio.Utils;
using Zenmevio.Common;


namespace Zenmevio.Client.Pc
{
    class ImportContactsFromVcard:IImportContacts
    {
        #region IImportContacts Members
        private ImportContactType _type;
        public string Filter
        {
            get
            {
                return "vcf files (*.vcf)|*.vcf";
            }
        }

        public string GetContactsXML(IWin32Window owner, string filePath)
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("<Contacts>");

            {
                // Encoding.Default is used unless the file starts with a byte order mark, which
                // the true flag lets the reader detect.
                using (StreamReader reader = new StreamReader(filePath, Encoding.Default, true))
                {
                    string line = reader.ReadLine();
                    // The check is case-insensitive and looks only at the first line; any other
                    // first line makes the whole import fail with NotSupportedException.
                    if (!line.ToUpper().Contains("BEGIN:VCARD"))
                    {
                        throw new NotSupportedException();
                    }

                    String tel = String.Empty;
                    String n = String.Empty;
                    String nickname = String.Empty;
                    String title = String.Empty;
                    String org = String.Empty;
                    String adrWork = String.Empty;
                    String adrHome = String.Empty;
                    String telHome = String.Empty;
                    String email = String.Empty;
                    String telWork = String.Empty;

                    // Prefixes are matched case-sensitively and only in the exact forms shown.
                    // Each matching line overwrites the earlier value of its variable, so when a
                    // file holds several cards the last value of each property is kept and all are
                    // merged into one contact.
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith("TEL;CELL;VOICE:"))
                        {
                            tel = line.Replace("TEL;CELL;VOICE:", "");
                        }

                        if (line.StartsWith("N:") || line.StartsWith("N;"))
                        {
                            // Takes the text after the last colon and removes all semicolons, so
                            // the name parts are joined without spaces: N:Smith;Ann;;; gives
                            // SmithAnn.
                            string[] nvalues = line.Split(new char[] { ':' });
                            n = nvalues[nvalues.Length - 1].Replace(";", String.Empty);
                        }

                        if (line.StartsWith("NICKNAME:"))
                        {
                            nickname = line.Replace("NICKNAME:", "");
                        }


                        // Any line starting with TITLE matches, with or without parameters; the
                        // value is whatever follows the last colon.
                        if (line.StartsWith("TITLE"))
                        {
                            string[] jovalues = line.Split(new char[] { ':' });
                            title = jovalues[jovalues.Length - 1];
                        }

                        if (line.StartsWith("ORG"))
                        {
                            string[] orgvalues = line.Split(new char[] { ':' });
                            // Everything from the last semicolon on is dropped, so Acme;Sales
                            // gives Acme and Acme;Sales;East gives Acme;Sales.
                            if (orgvalues[orgvalues.Length - 1].Contains(";"))
                            {
                                org = orgvalues[orgvalues.Length - 1].Substring(0, orgvalues[orgvalues.Length - 1].LastIndexOf(";"));
                            }
                            else
                            {
                                org = orgvalues[orgvalues.Length - 1];
                            }
                        }

                        if (line.StartsWith("ADR;WORK"))
                        {
                            // The address value starts after the first colon, so any parameters
                            // before it are ignored.
                            string _adrWork = line.Substring(line.IndexOf(":") + 1);
                            adrWork = ReverseSplitString(_adrWork);
                        }

                        if (line.StartsWith("ADR;HOME"))
                        {
                            string _adrHome = line.Substring(line.IndexOf(":") + 1);
                            adrHome = ReverseSplitString(_adrHome);
                        }

                        if (line.StartsWith("TEL;HOME;VOICE:"))
                        {
                            telHome = line.Replace("TEL;HOME;VOICE:", "");
                        }

                        if (line.StartsWith("EMAIL;PREF;INTERNET:"))
                        {
                            email = line.Replace("EMAIL;PREF;INTERNET:", "");
                        }

                        if (line.StartsWith("TEL;WORK;VOICE:"))
                        {
                            telWork = line.Replace("TEL;WORK;VOICE:", "");
                        }
                    }

                    // A contact is written only if an N line was found. Values are escaped
                    // for XML; addresses are already encoded by ReverseSplitString.
                    if (n!="")
                    {
                        // Name and the first Chinese-named element both hold n, and MobileNo and
                        // the mobile element both hold the same tel value.
                        strBuilder.Append("<Contact>");
                        strBuilder.Append(string.Format("<MobileNo>{0}</MobileNo>", StringHelper.EncodString(tel)));
                        strBuilder.Append(string.Format("<Name>{0}</Name>", StringHelper.EncodString(n)));
                        strBuilder.Append(string.Format("<Nickname>{0}</Nickname>", StringHelper.EncodString(nickname)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "姓名", StringHelper.EncodString(n)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "手机1", StringHelper.EncodString(tel)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "职位", StringHelper.EncodString(title)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "公司", StringHelper.EncodString(org)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "公司地址", adrWork));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "居住地址", adrHome));


                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "家庭电话号码", StringHelper.EncodString(telHome)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "办公电话号码", StringHelper.EncodString(telWork)));
                        strBuilder.Append(string.Format("<{0}>{1}</{0}>", "电子邮件地址", StringHelper.EncodString(email)));
                        strBuilder.Append("</Contact>");
                    }
                }
            }

            strBuilder.Append("</Contacts>");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Hides escaped characters behind placeholders, splits the value on the remaining
        /// semicolons, then reorders and XML-encodes the parts; a null or empty input gives an
        /// empty string.
        /// </summary>
        private string ReverseSplitString(string strToReverse)
        {
            if (!string.IsNullOrEmpty(strToReverse))
            {
                string slashValue = "*-_*"; //要转移的分号

                string sigleSlashValue = "@_-@";//要转移的单斜杠

                // Double backslashes must be replaced before escaped semicolons; otherwise a
                // literal backslash followed by a field separator would be read as an escaped
                // semicolon and the fields would not split there.
                strToReverse = strToReverse.Replace("\\\\", sigleSlashValue);//把双斜杠先换成一个特殊字符
                strToReverse = strToReverse.Replace("\\;", slashValue);//把特需字符中用推斜杠包含的分号替换成一个特殊符号（这些符号后面会被重新替换成原来的符号）

                if (strToReverse.Contains(";"))
                {//如果解析的内容里存在分号， 则拆分字符串，并重组
                    string[] temp = strToReverse.Split(';');
                    // Only the seven-part ADR layout is accepted, with parts 6, 4, 3, 2 and 5
                    // joined as country, region, locality, street and postal code; the two empty
                    // arguments add nothing. For example ;;1 Main St;Town;State;12345;Land gives
                    // LandStateTown1 Main St12345. Any other part count returns an empty string.
                    if(temp.Length == 7) {
                        // Placeholders are turned back into a semicolon and a single backslash
                        // only after splitting, so escaped characters survive as text.
                        return StringHelper.EncodString(string.Format("{0}{1}{2}{3}{4}{5}{6}", temp[6], temp[4], temp[3], temp[2], temp[5], string.Empty, string.Empty).Replace(slashValue, ";").Replace(sigleSlashValue, "\\"));
                    }
                    return string.Empty;
                }
                else //否则，返回转义的分号
                {
                    // A value with no unescaped semicolon is kept whole, apart from restoring the
                    // placeholders.
                    return StringHelper.EncodString(strToReverse.Replace(slashValue, ";").Replace(sigleSlashValue, "\\"));
                }
            }
            return string.Empty;
        }



        public ImportContactType Type
        {
            // Identifies this importer as the vCard source.
            get { return ImportContactType.Vcard; }
        }
        #endregion
    }
}
