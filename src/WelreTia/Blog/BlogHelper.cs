/*
 * Converts friend and user feed data between XML strings and FriendBlog and UserBlog objects, and
 * fetches such XML over HTTP. HttpRequest returns a response body as text, the Parse methods turn
 * that text into objects, and the ToXmlString methods write the same element names the parsers
 * read. Each parser catches every exception and returns null, so malformed XML, a missing required
 * node or a bad number never yields a partial object. HttpRequest turns failures into an empty
 * string, which the parsers also map to null.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Base;

namespace WelreTia.Blog
{
    /// <summary>
    /// Has only static members, so no state is shared between calls.
    /// </summary>
    public sealed class BlogHelper
    {
        /// <summary>
        /// 从XML字符串中生成FriendBlog对象
        /// </summary>
        /// <param name="blogString">XML字符串</param>
        /// <returns>如果格式错误，返回null</returns>
        public static FriendBlog ParseFriendBlogFromXml(string blogString)
        {
            try
            {
                if (string.IsNullOrEmpty(blogString))
                {
                    return null;
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch DTDs or external entities that the
                // string refers to.
                doc.XmlResolver = null;
                FriendBlog fBlog = new FriendBlog();

                doc.LoadXml(blogString);

                // The XPath is relative to the document node, so it matches only when the root
                // element is named friendtips.
                XmlNode firstNode = doc.SelectSingleNode("friendtips");

                if (firstNode == null)
                {
                    ClientLogger.WriteGeneral("格式错误，未能解析好友飞客信息。");
                    return null;
                }

                XmlNode stateNode = firstNode.SelectSingleNode("state");

                fBlog.State = false;
                // Only the exact strings "1" or "True" set the flag; "true", "0" or anything else
                // leave it false. The serializer writes "1" or "0", so its output reads back
                // correctly.
                if ("1" == stateNode.Attributes["code"].Value || "True" == stateNode.Attributes["code"].Value)
                {
                    fBlog.State = true;
                }
                

                XmlNode blogNode = firstNode.SelectSingleNode("result");

                // Defaults to 1 when result has no lasttype attribute; a present but non-numeric
                // value makes int.Parse throw, and the whole parse returns null.
                fBlog.LastType = 1;

                if (blogNode.Attributes["lasttype"] != null)
                {
                    fBlog.LastType = int.Parse(blogNode.Attributes["lasttype"].Value);
                }

                // The text element and these four children are required: if any is missing, the
                // resulting exception is caught by the outer handler and null is returned.
                fBlog.Text.Type = blogNode.SelectSingleNode("text").SelectSingleNode("type").InnerText;
                fBlog.Text.Url = blogNode.SelectSingleNode("text").SelectSingleNode("url").InnerText;
                fBlog.Text.Title = blogNode.SelectSingleNode("text").SelectSingleNode("title").InnerText;
                fBlog.Text.Summary = blogNode.SelectSingleNode("text").SelectSingleNode("summary").InnerText;

                XmlNode versionNode = blogNode.SelectSingleNode("version");

                // An absent or empty version element leaves Version unchanged; a non-numeric one
                // throws and the parse yields null.
                if (versionNode != null && !string.IsNullOrEmpty(versionNode.InnerText))
                {
                    fBlog.Version = int.Parse(versionNode.InnerText);
                }

                XmlNodeList photoNodes = blogNode.SelectNodes("photos/item");

                if (photoNodes != null)
                {
                    foreach (XmlNode pan in photoNodes)
                    {
                        Photo tempPhoto = new Photo();

                        // Missing title, imgsrc or url children become empty strings rather than
                        // failing the parse.
                        tempPhoto.Title = pan.SelectSingleNode("title") != null ? pan.SelectSingleNode("title").InnerText : "";

                        tempPhoto.ImgSrc = pan.SelectSingleNode("imgsrc") != null ? pan.SelectSingleNode("imgsrc").InnerText : "";

                        tempPhoto.Url = pan.SelectSingleNode("url") != null ? pan.SelectSingleNode("url").InnerText : "";

                        // An embedded base64 image takes precedence over imgsrc, and its stream
                        // starts at position 0. A photo is added only when one of these two
                        // branches obtains its bytes, so an item with neither is dropped.
                        if (pan.SelectSingleNode("imgstream") != null && !string.IsNullOrEmpty(pan.SelectSingleNode("imgstream").InnerText))
                        {
                            tempPhoto.ImgStream = new MemoryStream(Convert.FromBase64String(pan.SelectSingleNode("imgstream").InnerText));

                            fBlog.Photos.Add(tempPhoto);
                        }
                        else if (pan.SelectSingleNode("imgsrc") != null && !string.IsNullOrEmpty(pan.SelectSingleNode("imgsrc").InnerText))
                        {
                            // This inner handler limits a failed download to this photo: it is
                            // logged and skipped, and the remaining items are still parsed.
                            try
                            {
                                // The download runs synchronously on the calling thread, once for
                                // each photo without an embedded stream.
                                HttpWebRequest tempReq = (HttpWebRequest)WebRequest.Create(pan.SelectSingleNode("imgsrc").InnerText);

                                using (WebResponse tempRes = tempReq.GetResponse())
                                {

                                    // Get the stream associated with the response.

                                    Stream receiveStream = tempRes.GetResponseStream();

                                    tempPhoto.ImgStream = new MemoryStream();

                                    // Copies the body in chunks of up to 4096 bytes until Read
                                    // returns 0; a 10000-byte image, for example, takes reads of
                                    // up to 4096, 4096 and 1808 bytes, since Read may return
                                    // fewer.
                                    byte[] imgByte = new byte[4096];

                                    int readCount = receiveStream.Read(imgByte, 0, imgByte.Length);

                                    while (readCount > 0)
                                    {
                                        tempPhoto.ImgStream.Write(imgByte, 0, readCount);
                                        readCount = receiveStream.Read(imgByte, 0, imgByte.Length);
                                    }

                                    receiveStream.Close();

                                    // After the copy, the stream's position is at its end;
                                    // FriendBlogToXmlString seeks back to 0 before reading it.
                                    fBlog.Photos.Add(tempPhoto);

                                }

                            }
                            catch (Exception e)
                            {
                                ClientLogger.WriteException(e);
                            }
                        }
                    }
                }

                return fBlog;

            }
            catch (Exception e)
            {
                // Any exception from XML loading, number parsing or base64 decoding ends here, is
                // logged and becomes null.
                ClientLogger.WriteException(e);
                return null;
            }
        }

         /// <summary>
         /// Writes friendtips containing state with a code attribute, then result with a lasttype
         /// attribute and version, text and photos children. A null blog yields an empty string,
         /// which ParseFriendBlogFromXml turns back into null. No XML declaration is written.
         /// </summary>
         internal static string FriendBlogToXmlString(FriendBlog blog)
         {
             if (blog == null)
             {
                 return string.Empty;
             }

             string blogString;

             using (StringWriter xmlStr = new StringWriter())
             {

                 using (XmlTextWriter xmlRW = new XmlTextWriter(xmlStr))
                 {
                     xmlRW.WriteStartElement("friendtips");
                     xmlRW.WriteStartElement("state");

                     // True becomes "1" and false "0", and the parser maps both back to the same
                     // value.
                     string stateString = blog.State ? "1" : "0";

                     xmlRW.WriteAttributeString("code", stateString);

                     xmlRW.WriteEndElement();
                     xmlRW.WriteStartElement("result");
                     xmlRW.WriteAttributeString("lasttype", blog.LastType.ToString());

                     xmlRW.WriteStartElement("version");
                     xmlRW.WriteValue(blog.Version);
                     xmlRW.WriteEndElement();

                     xmlRW.WriteStartElement("text");
                     xmlRW.WriteStartElement("type");
                     xmlRW.WriteValue(blog.Text.Type);
                     xmlRW.WriteEndElement();
                     xmlRW.WriteStartElement("url");
                     xmlRW.WriteValue(blog.Text.Url);
                     xmlRW.WriteEndElement();
                     xmlRW.WriteStartElement("title");
                     xmlRW.WriteValue(blog.Text.Title);
                     xmlRW.WriteEndElement();
                     xmlRW.WriteStartElement("summary");
                     xmlRW.WriteValue(blog.Text.Summary);
                     xmlRW.WriteEndElement();
                     xmlRW.WriteEndElement();

                     xmlRW.WriteStartElement("photos");

                     foreach (Photo p in blog.Photos)
                     {
                         xmlRW.WriteStartElement("item");

                         xmlRW.WriteStartElement("title");
                         xmlRW.WriteValue(p.Title);
                         xmlRW.WriteEndElement();

                         xmlRW.WriteStartElement("imgsrc");
                         xmlRW.WriteValue(p.ImgSrc);
                         xmlRW.WriteEndElement();

                         // Only photos that hold a stream get an imgstream element; others are
                         // written with imgsrc alone, and on parsing they are downloaded again
                         // from imgsrc.
                         if (p.ImgStream != null)
                         {
                             //该字段用来保存图片，xml格式


                             byte[] imgByte = new byte[p.ImgStream.Length];

                             // Rewinding is needed because a downloaded stream is left at its end,
                             // where Read would return nothing; the buffer is sized to the full
                             // stream length.
                             p.ImgStream.Seek(0, SeekOrigin.Begin);
                             p.ImgStream.Read(imgByte, 0, imgByte.Length);

                             string imgXml = Convert.ToBase64String(imgByte);

                             xmlRW.WriteStartElement("imgstream");
                             xmlRW.WriteValue(imgXml);
                             xmlRW.WriteEndElement();
                         }

                         // Writing url after imgstream is harmless because the parser finds
                         // children by name, not by position.
                         xmlRW.WriteStartElement("url");
                         xmlRW.WriteValue(p.Url);
                         xmlRW.WriteEndElement();

                         xmlRW.WriteEndElement();
                     }

                     // These three closes end photos, result and friendtips, in that order.
                     xmlRW.WriteEndElement();

                     xmlRW.WriteEndElement();
                     xmlRW.WriteEndElement();

                     blogString= xmlStr.ToString();
                 }
             }

             return blogString;
         }  

        /// <summary>
        /// 从XMl字符串中解析出User Blog对象
        /// </summary>
        /// <param name="blogString">XML字符串</param>
        /// <returns>如果解析错误，返回null</returns>
        public static UserBlog ParseUserBlogFromXml(string blogString)
        {
            try
            {
                if (string.IsNullOrEmpty(blogString))
                {
                    return null;
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;

                UserBlog uBlog = new UserBlog();

                doc.LoadXml(blogString);

                // Same rule as the friend parser, except that the root must be usertips.
                XmlNode firstNode = doc.SelectSingleNode("usertips");

                if (firstNode == null)
                {
                    ClientLogger.WriteGeneral("格式错误，未能解析用户飞客信息。");
                    return null;
                }

                XmlNode stateNode = firstNode.SelectSingleNode("state");

                uBlog.State = false;

                // Unlike the friend parser, this accepts "1" or lowercase "true"; "True" leaves
                // State false.
                if ("1" == stateNode.Attributes["code"].Value || "true" == stateNode.Attributes["code"].Value)
                {
                    uBlog.State = true;
                }


                XmlNode blogNode = firstNode.SelectSingleNode("result");

                // The result element is required here too, and a missing one makes the parse
                // return null. User blogs have no lasttype attribute.
                XmlNode versionNode = blogNode.SelectSingleNode("version");

                if (versionNode != null && !string.IsNullOrEmpty(versionNode.InnerText))
                {
                    uBlog.Version = int.Parse(versionNode.InnerText);
                }


                XmlNodeList cNodes = blogNode.SelectNodes("commentaries/item");

                if (cNodes != null)
                {
                    // Every item is added, even one with no recognised children, in which case all
                    // four fields are empty strings.
                    foreach (XmlNode pan in cNodes)
                    {
                        Comment tempComment = new Comment();

                        tempComment.CommentaryType = pan.SelectSingleNode("type") != null ? pan.SelectSingleNode("type").InnerText : "";

                        tempComment.UserNickName = pan.SelectSingleNode("username") != null ? pan.SelectSingleNode("username").InnerText : "";

                        tempComment.Summary = pan.SelectSingleNode("summary") != null ? pan.SelectSingleNode("summary").InnerText : "";

                        tempComment.Url = pan.SelectSingleNode("url") != null ? pan.SelectSingleNode("url").InnerText : "";

                        uBlog.Commentaries.Add(tempComment);
                    }
                }

                return uBlog;

            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
                return null;
            }
        }

         /// <summary>
         /// Writes usertips with state and result, where result holds version and commentaries/item
         /// elements. Their child names match what ParseUserBlogFromXml reads, so the state "1" or
         /// "0" and every comment read back correctly. A null blog gives an empty string.
         /// </summary>
         public static string UserBlogToXmlString(UserBlog blog)
         {
             if (blog == null)
             {
                 return string.Empty;
             }
             string blogString;

             using (StringWriter xmlStr = new StringWriter())
             {

                 using (XmlTextWriter xmlRW = new XmlTextWriter(xmlStr))
                 {
                     xmlRW.WriteStartElement("usertips");
                     xmlRW.WriteStartElement("state");

                     string stateString = blog.State ? "1" : "0";

                     xmlRW.WriteAttributeString("code", stateString);

                     xmlRW.WriteEndElement();
                     xmlRW.WriteStartElement("result");

                     xmlRW.WriteStartElement("version");
                     xmlRW.WriteValue(blog.Version);
                     xmlRW.WriteEndElement();

                     xmlRW.WriteStartElement("commentaries");

                     foreach (Comment com in blog.Commentaries)
                     {
                         xmlRW.WriteStartElement("item");

                         xmlRW.WriteStartElement("type");
                         xmlRW.WriteValue(com.CommentaryType);
                         xmlRW.WriteEndElement();

                         xmlRW.WriteStartElement("username");
                         xmlRW.WriteValue(com.UserNickName);
                         xmlRW.WriteEndElement();

                         xmlRW.WriteStartElement("summary");
                         xmlRW.WriteValue(com.Summary);
                         xmlRW.WriteEndElement();

                         xmlRW.WriteStartElement("url");
                         xmlRW.WriteValue(com.Url);
                         xmlRW.WriteEndElement();
                         xmlRW.WriteEndElement();

                     }

                     // These three closes end commentaries, result and usertips, in that order.
                     xmlRW.WriteEndElement();
                     xmlRW.WriteEndElement();
                     xmlRW.WriteEndElement();

                     blogString = xmlStr.ToString();
                 }
             }

             return blogString;
         }

        /// <summary>
        /// Returns the body as text, or an empty string on any exception or when the server reports
        /// a zero Content-Length; an unknown length of -1 still reads the body. Either empty result
        /// passed to a parser gives null.
        /// </summary>
        public static string HttpRequest(string url)
        {
            try
            {
                HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(url, null, false, false);

                ClientLogger.WriteGeneral("获取飞客信息", req.Address.AbsoluteUri);

                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                {
                    if (res.ContentLength == 0)
                    {
                        ClientLogger.WriteGeneral("请求失败");
                        return string.Empty;
                    }

                    // The true flag lets the reader pick the encoding from a byte order mark at
                    // the start of the body, and it falls back to UTF-8 otherwise.
                    StreamReader sr = new StreamReader(res.GetResponseStream(), true);

                    using (sr)
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
                return string.Empty;
            }

        }       
    }
}
