using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// Searching groups to join (the search dialog). The request is S PGSearchGroup with
    /// &lt;args&gt;&lt;search group-id=".." keyword=".." category=".." page-no=".." page-size=".."/&gt;&lt;/args&gt;;
    /// a set group-id searches that group only, else keyword and/or category. The reply is
    /// &lt;results&gt;&lt;groups total-count=".." page-size=".."&gt;&lt;group uri=".." name=".." .../&gt;...&lt;/groups&gt;&lt;/results&gt;,
    /// one group element per group of the page with the attributes of a group info reply.
    /// </summary>
    public partial class PersonalGroupManager
    {
        #region 搜索群

        /// <summary>
        /// 异步搜索群. pageNo counts from 0. On success op.ContextForBiz holds the
        /// PersonalGroupSearchResult of that page; on failure op gets the error text.
        /// </summary>
        public void AsyncSearchGroup(string groupId, string keyword, string category, int pageNo, int pageSize, AsyncBizOperation op)
        {
            SipRequest request = Owner.CreateSipRequest("S");

            request.Message.AddHeader(new SipcEventHeader("PGSearchGroup"));

            request.Context = op;

            request.Message.Body = SearchGroupRequestBody(groupId, keyword, category, pageNo, pageSize);

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncSearchGroup);

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);
        }

        /// <summary>
        /// The body of S PGSearchGroup: group-id alone, or keyword and category.
        /// </summary>
        public static string SearchGroupRequestBody(string groupId, string keyword, string category, int pageNo, int pageSize)
        {
            StringWriter swriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(swriter, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("search");
                if (!string.IsNullOrEmpty(groupId))
                {
                    writer.WriteAttributeString("group-id", groupId);
                }
                else
                {
                    writer.WriteAttributeString("keyword", keyword ?? string.Empty);
                    writer.WriteAttributeString("category", category ?? string.Empty);
                }
                writer.WriteAttributeString("page-no", pageNo.ToString());
                writer.WriteAttributeString("page-size", pageSize.ToString());
                writer.WriteEndElement();
            });
            string body = swriter.ToString();
            swriter.Dispose();
            return body;
        }

        private void finalResponseReceived_AsyncSearchGroup(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(response.Message.StatusCode == 404 ? "没有找到符合条件的群！" : "搜索群失败！"));
                return;
            }
            PersonalGroupSearchResult result;
            try
            {
                result = ParseSearchGroupResult(Owner, response.Message.Body);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("搜索群失败！"));
                return;
            }
            op.ContextForBiz = result;
            op.FireSuccessedInUiThread(EventArgs.Empty);
        }

        /// <summary>
        /// The body of a PGSearchGroup reply as a page of groups. The groups are new objects that
        /// belong to no list of the owner (they are not the user's groups), filled with the
        /// attributes the search dialog and the apply form show. An empty body is no result.
        /// </summary>
        public static PersonalGroupSearchResult ParseSearchGroupResult(User owner, string body)
        {
            PersonalGroupSearchResult result = new PersonalGroupSearchResult();
            result.Result = new List<PersonalGroup>();
            if (string.IsNullOrEmpty(body) || body.Trim().Length == 0)
            {
                return result;
            }
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(body.Trim());
            XmlNode groupsNode = xmldoc.DocumentElement.SelectSingleNode("groups");
            if (groupsNode == null)
            {
                return result;
            }
            foreach (XmlNode node in groupsNode.SelectNodes("group"))
            {
                XmlAttribute uri = node.Attributes["uri"];
                if (uri == null)
                {
                    continue;
                }
                PersonalGroup group = new PersonalGroup(owner, uri.Value);
                PersonalGroupInfo info = group.GroupInfo;
                // The dialog and the apply form read these; a reply may leave them out.
                info.Name = new ProposedData<string>(string.Empty);
                info.Category = new ProposedData<string>(string.Empty);
                info.Introduce = new ProposedData<string>(string.Empty);
                info.ValidateType = new ProposedData<PersonalGroupValidateType>(PersonalGroupValidateType.NeedValidate);
                foreach (XmlAttribute attr in node.Attributes)
                {
                    switch (attr.Name)
                    {
                        case "name": info.Name = new ProposedData<string>(attr.Value); break;
                        case "category": info.Category = new ProposedData<string>(attr.Value); break;
                        case "introduce": info.Introduce = new ProposedData<string>(attr.Value); break;
                        case "bulletin": info.Bulletin = new ProposedData<string>(attr.Value); break;
                        case "tags": info.Tags = new ProposedData<string>(attr.Value); break;
                        case "valid-type": info.ValidateType = new ProposedData<PersonalGroupValidateType>((PersonalGroupValidateType)ReadInt(node, attr.Name, 0)); break;
                        case "rank": info.GroupRank = ReadInt(node, attr.Name, 0); break;
                        case "member-count": info.MembersCount = ReadInt(node, attr.Name, 0); break;
                        case "limit-member-count": info.LimitMemberCount = ReadInt(node, attr.Name, 0); break;
                        case "hot-percent": info.GetHotPercent = new ProposedData<int>(ReadInt(node, attr.Name, 0)); break;
                        case "portrait-crc": info.PortraitCrc = attr.Value; break;
                        case "get-group-portrait-hds": info.GetGroupPortraitHds = new ProposedData<string>(attr.Value); break;
                    }
                }
                result.Result.Add(group);
            }
            result.TotalCount = ReadInt(groupsNode, "total-count", result.Result.Count);
            result.PageSize = ReadInt(groupsNode, "page-size", result.Result.Count);
            return result;
        }

        #endregion
    }
}
