/*
 * Event data built from a SIP response that asks for verification. The constructor captures the
 * response and its request, and reads the algorithm and type from the WWW-Authenticate header. It
 * marks status 420 as needing another validation, and parses an XML body for reason text, tips and
 * a reference URL. Every value is set once there and exposed read-only.
 */
using System;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using System.Xml;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using System.Windows.Forms;

namespace WelreTia {
    /// <summary>
    /// Validate事件参数类
    /// </summary>
    public class ValidateEventArgs : EventArgs {
        SipRequest sipReq;
        /// <summary>
        /// 标记当前的请求
        /// </summary>
        public SipRequest Request {
            get { return sipReq; }
        }

        SipResponse sipRes;
        /// <summary>
        /// 标记当前的响应
        /// </summary>
        public SipResponse Response {
            get { return sipRes; }
        }

        string certificateValue = "";
        /// <summary>
        /// 暂定为图片证书的algorithm属性值，文字证书相关显示用。
        /// </summary>
        public string CertificateValue {
            get { return certificateValue; }
        }

        CertificateTypeEnum certificateType;
        public CertificateTypeEnum CertificateType {
            get { return certificateType; }
        }

        /// <summary>
        /// 证书验证原因
        /// </summary>
        string text;
        public string ReasonText {
            get { return text; }
        }

        /// <summary>
        /// 证书验证提示
        /// 没有的情况
        /// </summary>
        string tips;
        public string Tips {
            get { return tips; }
        }

        /// <summary>
        /// 证书验证网址
        /// 没有的情况
        /// </summary>
        string referUrl;
        public string ReferUrl {
            get { return referUrl; }
        }

        bool validateAgain;
        /// <summary>
        /// 表示用户为验证出错，下一次验证用户需要重新验证。
        /// </summary>
        public bool ValidateAgain {
            get { return validateAgain; }
        }

        /// <summary>
        /// 证书验证事件参数构造函数
        /// </summary>
        public ValidateEventArgs(SipResponse res) {
            sipRes = res;
            sipReq = sipRes.Request;

            // Without the header, CertificateValue stays the empty string.
            if (sipRes.Message.WWWAuthenticate != null) {
                certificateValue = sipRes.Message.WWWAuthenticate.Algorithm;
            }

            // A missing header or a Type that is not an enum name (case-insensitive) throws, and
            // the exception is swallowed so GeneralPic is used. Enum.Parse also accepts numeric
            // strings.
            try {
                certificateType = (CertificateTypeEnum)Enum.Parse
                                    (typeof(CertificateTypeEnum), sipRes.Message.WWWAuthenticate.Type, true);
            } catch {
                certificateType = CertificateTypeEnum.GeneralPic;
            }

            // Only status code 420 sets ValidateAgain.
            validateAgain = (res.Message.StatusCode == 420);
            // The out arguments write straight into the fields; the success flag is ignored.
            ParseResponseBody(sipRes.Message.Body, out text, out tips, out referUrl);
        }

        /// <summary>
        /// 解析需要现实提示语句
        /// </summary>
        private bool ParseResponseBody(string body, out string text, out string tips, out string referUrl) {
            // All three outputs are reset first, so a missing body or a parse failure leaves them
            // empty rather than unset.
            text = string.Empty;
            tips = string.Empty;
            referUrl = string.Empty;
            try {
                //bJ=0或者bJ=1时 @text、@tips、@refer-url表现形式
                //标签缺失
                //<reason text="" tips="" refer-url="" />
                if (string.IsNullOrEmpty(body)) return false;

                XmlDocument body_xml = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities named in
                // the body.
                body_xml.XmlResolver = null;
                body_xml.LoadXml(body);

                XmlNode root = body_xml.DocumentElement;
                // reason must be a direct child of the root, for example <root><reason text=""
                // tips="" refer-url="" /></root>.
                XmlNode reasonNode = root.SelectSingleNode("reason");

                text = (XmlHelper.ReadXmlAttributeString(reasonNode, "text"));
                tips = (XmlHelper.ReadXmlAttributeString(reasonNode, "tips"));
                referUrl = (XmlHelper.ReadXmlAttributeString(reasonNode, "refer-url"));

                if (!string.IsNullOrEmpty(text)) {
                    return true;
                }
            } catch (Exception) { }
            return false;
        }
    }
}
