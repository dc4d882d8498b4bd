/*
 * Packs a list document and a set of small files into one XML file as base64 text, and unpacks
 * such a file back into a directory. Compress writes a "files" root whose "file" children each
 * carry a filename attribute and base64 content, with the list document always first under the
 * name list.xml. DeCompress streams that XML back, decoding each non-empty "file" element into a
 * file of the same name in the target directory. No data is compressed; the content is only
 * base64-encoded.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO.Compression;
using Zenmevio.Utils;
namespace Zenmevio.Client.Pc.CustomEmotionUI
{
    public class GZipCompressXml
    {
        /// <summary>
        /// Size cap in bytes (50 × 1024 = 51200), used both as the per-file limit and as the size
        /// of the shared read buffer.
        /// </summary>
        private const int MaxFileLength = 1024 * 50;
        
        /// <summary>
        /// 将文件压缩到XML中
        /// 上限50KB
        /// </summary>
        /// <param name="fileNames"></param>
        /// <param name="gzipFile"></param>
        public static void Compress(IList<String> fileNames, String gzipFile, XmlDocument listDoc)
        {
            // An empty list returns before the target is touched, so an existing output file is
            // left as it was.
            if (fileNames.Count <= 0) return;

            // The parent directory has to exist before FileMode.Create can open the target.
            FilePathHelper.MakeSureFilePathExists(gzipFile);

            try
            {
                using (Stream xmlStream = new FileStream(gzipFile, FileMode.Create, FileAccess.Write))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.IndentChars = "\t";
                    XmlWriter writer = XmlWriter.Create( xmlStream, settings);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("files");
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The list document is written before any other file, so it is always the
                        // first "file" entry.
                        listDoc.Save(ms);

                        // GetBuffer returns the whole backing array, which can be longer than the
                        // data, so only ms.Length bytes are encoded; for example, a 300-byte
                        // document in a 512-byte buffer encodes just 300 bytes.
                        byte[] buffer = ms.GetBuffer();
                        writer.WriteStartElement("file");
                        writer.WriteAttributeString("filename", "list.xml");
                        writer.WriteString(Convert.ToBase64String(buffer, 0, (int)ms.Length, Base64FormattingOptions.None));
                        writer.WriteEndElement();
                        writer.Flush();
                    }

                    // One buffer is reused for every file; readLen limits each encoding so
                    // leftover bytes from an earlier, larger file are not written again.
                    byte[] buff = new byte[MaxFileLength];

                    foreach (string fileName in fileNames)
                    {
                        FileInfo fi = new FileInfo(fileName);

                        // Missing files and files over the cap are skipped without error: a file
                        // of exactly 51200 bytes is included, one of 51201 is not.
                        if (fi.Exists && fi.Length <= MaxFileLength)
                        {
                            int readLen = 0;
                            // A failed open or read leaves readLen at 0, so that file gets no
                            // entry and the loop goes on.
                            try
                            {
                                using (FileStream fs = fi.OpenRead())
                                {
                                    readLen = fs.Read(buff, 0, MaxFileLength);
                                }
                            }
                            catch
                            {
                                //因为是服务器发布的，用户可能会有权限问题。单独处理一下。
                            }

                            if (readLen > 0)
                            {
                                writer.WriteStartElement("file");
                                // Only the bare file name is stored, so two inputs with the same
                                // name in different folders give two entries that unpack to one
                                // file, the later one winning.
                                writer.WriteAttributeString("filename", Path.GetFileName(fileName));

                                //注意要读取文件真实的长度，否则会出错
                                writer.WriteString(Convert.ToBase64String(buff, 0, readLen, Base64FormattingOptions.None));
                                writer.WriteEndElement();
                                writer.Flush();
                            }
                        }
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                // On any failure the partly written output is deleted, a failed delete is ignored,
                // and the original exception is thrown again.
                try
                {
                    File.Delete(gzipFile);
                }
                catch
                { }
                throw ex;
            }
        }

        /// <summary>
        /// 将XML中解压到指定目录中
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="dirPath"></param>
        public static void DeCompress(string fileName, string dirPath)
        {
            ParseXml2Files(fileName, dirPath);
        }

        /// <summary>
        /// 将xml中的文件内容解析到目录
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="dirPath"></param>
        private static void ParseXml2Files(string xmlFile, string dirPath)
        {
            // A missing source returns before the target directory is created.
            if (!File.Exists(xmlFile)) return;

            FilePathHelper.MakeSureDirExists(dirPath);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;

            // Content is decoded in 4096-byte chunks, so a large entry is never held in memory
            // whole.
            byte[] buff = new byte[4096];//分段读取base64文件

            using (XmlReader reader = XmlReader.Create(xmlFile,settings))
            {
                while (reader.Read())
                {
                    string s = reader.Name;
                    // Empty "file" elements are skipped because they have no content to decode.
                    if (reader.IsStartElement("file") && !reader.IsEmptyElement)
                    {
                        // GetFileName drops any directory part of the attribute, so "sub\a.gif" is
                        // written as dirPath\a.gif; a missing attribute yields null and the
                        // element is skipped.
                        string fileName = Path.GetFileName(reader.GetAttribute("filename"));
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            // ReadContentAsBase64 must start on the content node, so the reader is
                            // moved past the start tag first.
                            reader.Read(); //移动至文件内容节点
                            fileName = Path.Combine(dirPath, fileName);
                            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                            {
                                int size;
                                // Each call decodes up to 4096 bytes and returns 0 once the
                                // element's content is used up.
                                while ((size = reader.ReadContentAsBase64(buff, 0, buff.Length)) != 0)
                                {
                                    fs.Write(buff, 0, size);
                                    fs.Flush();
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
