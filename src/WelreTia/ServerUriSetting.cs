/*
 * Serves server endpoint addresses and capability strings by reading named keys from the
 * SystemSetting passed to the constructor, and writes them back out as a servers XML fragment.
 * Nearly every property is a read-only pass-through to _systemSetting.GetPropertyValue with a
 * fixed key, so the class keeps no copy of those values and each read sees the current
 * SystemSetting contents. A few page URLs pass _defaultUrl as a default value. The sign-in URI
 * prefers a v2 key over the older one. Two pre-login URLs live in local fields that callers set
 * directly. ToString serializes a subset of the keys under the same names the getters read.
 */
using Zenmevio.Utils;
using System;
using System.Linq;
using System.Text;

namespace WelreTia
{
    /// <summary>
    /// Inherits PropertyDictionary, but the properties in this class read from _systemSetting or
    /// their own fields rather than from inherited storage.
    /// </summary>
    public class ServerUriSetting : PropertyDictionary
    {
        /// <summary>
        /// Default value passed by the *-url getters that take one, and the starting value of both
        /// pre-login URL fields.
        /// </summary>
        private static readonly string _defaultUrl = "http://www.im-portal.example";

        /// <summary>
        /// The source of every keyed value. It is set once in the constructor and dereferenced on
        /// each keyed property read, so a null argument makes those getters throw
        /// NullReferenceException.
        /// </summary>
        private SystemSetting _systemSetting;
        /// <summary>
        /// These two pre-login URLs are not backed by SystemSetting. They start at _defaultUrl,
        /// change only through their setters, and ToString writes neither of them.
        /// </summary>
        private string _UrlLiterUserRegisterBeforLogin = _defaultUrl;
        private string _UrlGetPwdBeforLogin = _defaultUrl;
        
        /// <summary>
        /// Internal, so only this assembly can create an instance bound to a SystemSetting.
        /// </summary>
        internal ServerUriSetting(SystemSetting sysSetting)
        {
            _systemSetting = sysSetting;
        }

        /// <summary>
        /// 开启匹配服务
        /// </summary>
        public bool MatchingEnabled
        {
            get
            {
                // IsNullOrEmpty treats both a null and an empty matching-portal value as disabled.
                // Any non-empty string enables matching, even one that is not a usable address.
                return !string.IsNullOrEmpty(MatchingPortal);
            }
        }

        /// <summary>
        /// 服务器参数support-caps
        /// </summary>
        public string ServerCaps
        {
            // This is the raw capability string that SupportV3 searches for its token.
            get { return _systemSetting.GetPropertyValue<string>("server-caps"); }
        }

        /// <summary>
        /// 服务器版本
        /// </summary>
        public string ServerVersion
        {
            get { return _systemSetting.GetPropertyValue<string>("server-version"); }
        }

        /// <summary>
        /// 匹配服务
        /// </summary>
        public string MatchingPortal //匹配中心
        {
            get { return _systemSetting.GetPropertyValue<string>("matching-portal"); }
        }

        /// <summary>
        /// 群分类
        /// </summary>
        public string GroupCategory
        {
            get { return _systemSetting.GetPropertyValue<string>("group-category"); }
        }

        /// <summary>
        /// 群网站
        /// </summary>
        public string GroupWebsite
        {
            get { return _systemSetting.GetPropertyValue<string>("group-website"); }
        }

        /// <summary>
        /// CRBT服务入口
        /// </summary>
        public string CrbtPortal //CRBT订制中心
        {
            get { return _systemSetting.GetPropertyValue<string>("crbt-portal"); }
        }

        /// <summary>
        /// 穿透服务器URI
        /// </summary>
        public string UriStun
        {
            get { return _systemSetting.GetPropertyValue<string>("stun-urls"); }
        }

        /// <summary>
        /// 邮件服务
        /// </summary>
        public string EmailAdapter
        {
            get { return _systemSetting.GetPropertyValue<string>("email-adapter"); }
        }

        /// <summary>
        /// 飞客墙
        /// </summary>
        public string FeikeUserHomeUrl
        {
            get { return _systemSetting.GetPropertyValue<string>("feike-user-home-url"); }
        }

        /// <summary>
        /// 查询系统状态路径
        /// </summary>
        public string UriGetSystemStatus
        {
            get { return _systemSetting.GetPropertyValue<string>("get-system-status"); }
        }

        /// <summary>
        /// 验证码图片下载路径
        /// </summary>
        public string UriGetPicCode
        {
            get { return _systemSetting.GetPropertyValue<string>("get-pic-code"); }
        }

        /// <summary>
        /// 服务器广告路径
        /// </summary>
        public string UriGetAD
        {
            get { return _systemSetting.GetPropertyValue<string>("get-ad"); }
        }

        /// <summary>
        /// SIP session服务地址
        /// </summary>
        public string SipcProxy
        {
            // SipcProxy and SipcSslProxy are read from separate keys, and nothing in this class
            // chooses between them.
            get { return _systemSetting.GetPropertyValue<string>("sipc-proxy"); }
        }

        /// <summary>
        /// SIP session服务地址，tls加密
        /// </summary>
        public string SipcSslProxy
        {
            get { return _systemSetting.GetPropertyValue<string>("sipc-ssl-proxy"); }
        }

        /// <summary>
        /// HTTP隧道服务器的URI
        /// </summary>
        public string UriHttpTunnel
        {
            get { return _systemSetting.GetPropertyValue<string>("http-tunnel"); }
        }

        /// <summary>
        /// J2ME应用适配器的URI
        /// </summary>
        public string UriJ2meAdapter
        {
            get { return _systemSetting.GetPropertyValue<string>("j2me-adapter"); }
        }

        /// <summary>
        /// 门户
        /// </summary>
        public string UriPortal
        {
            get { return _systemSetting.GetPropertyValue<string>("portal"); }
        }

        /// <summary>
        /// 群查找广告页
        /// </summary>
        public string UriGroupSearchAd
        {
            get { return _systemSetting.GetPropertyValue<string>("gs-ad-url"); }
        }

        /// <summary>
        /// 群创建页
        /// </summary>
        public string UriGroupCreateTopic
        {
            get { return _systemSetting.GetPropertyValue<string>("group-create-topic-url"); }
        }

        /// <summary>
        /// 群网盘
        /// </summary>
        public string UriGroupDisk
        {
            get { return _systemSetting.GetPropertyValue<string>("group-disk-url"); }
        }

        /// <summary>
        /// 获取SIP URI的HTTP接口
        /// </summary>
        public string UriGet
        {
            get { return _systemSetting.GetPropertyValue<string>("get-uri"); }
        }

        /// <summary>
        /// 向特定的业务订购请求服务器
        /// </summary>
        public string UriApplySubSvc
        {
            get { return _systemSetting.GetPropertyValue<string>("apply-sub-service"); }
        }

        /// <summary>
        /// 要求从IM注册服务器获取特定业务的访问信息
        /// </summary>
        public string UriSubSvc
        {
            get { return _systemSetting.GetPropertyValue<string>("sub-service"); }
        }

        public string UriSsiAppSignInOld
        {
            // Reads only the original ssi-app-sign-in key. ToString writes it under that element
            // name, and UriSsiAppSignIn falls back to it.
            get { return _systemSetting.GetPropertyValue<string>("ssi-app-sign-in"); }
        }

        /// <summary>
        /// Prefers the v2 key. For example, if ssi-app-sign-in-v2 is empty and ssi-app-sign-in
        /// holds A, the check below replaces the empty string with A and callers get A. If v2 holds
        /// B, callers get B whatever the old key holds.
        /// </summary>
        public string UriSsiAppSignIn
        {
            get
            {
                //在可以获得V2的情况下进行切换
                string tmpUri = _systemSetting.GetPropertyValue<string>("ssi-app-sign-in-v2");

                // IsNullOrEmpty covers both an absent value and an empty string, so an empty v2
                // entry never hides the older URI.
                if (String.IsNullOrEmpty(tmpUri))
                {
                    tmpUri = UriSsiAppSignInOld;
                }

                return tmpUri;
            }
        }

        /// <summary>
        /// 应用登出
        /// </summary>
        public string UriSsiAppSignOut
        {
            get { return _systemSetting.GetPropertyValue<string>("ssi-app-sign-out"); }
        }

        /// <summary>
        /// 设置帐户资料
        /// </summary>
        public string UriInitProfile
        {
            get { return _systemSetting.GetPropertyValue<string>("set-personal-info"); }
        }

        /// <summary>
        /// 获取帐户公共属性
        /// </summary>
        public string UriGetGeneralInfo
        {
            get { return _systemSetting.GetPropertyValue<string>("get-general-info"); }
        }

        /// <summary>
        /// 获取帐户资料
        /// </summary>
        public string UriGetPersonalInfo
        {
            get { return _systemSetting.GetPropertyValue<string>("get-personal-info"); }
        }

        /// <summary>
        /// 获取帐户扩展资料
        /// </summary>
        public string UriGetPersonalExInfo
        {
            get { return _systemSetting.GetPropertyValue<string>("get-personal-ext-info"); }
        }

        /// <summary>
        /// CRBT公共修改
        /// </summary>
        public string UriCrbtCommonAccess
        {
            get { return _systemSetting.GetPropertyValue<string>("crbt-common-access"); }
        }

        /// <summary>
        /// 发送MMS
        /// </summary>
        public string UriSendmmsV4
        {
            get { return _systemSetting.GetPropertyValue<string>("send-mms-v4"); }
        }

        /// <summary>
        /// 设置特定通讯方式根据用户属性选定方式
        /// </summary>
        public string UriSetToneInfo
        {
            get { return _systemSetting.GetPropertyValue<string>("set-tone-info"); }
        }

        /// <summary>
        /// 用于查询业务展示状态、剩余通数、余额等
        /// </summary>
        public string UriGetSvcOrderStatus
        {
            get { return _systemSetting.GetPropertyValue<string>("get-svc-order-status"); }
        }
        /// <summary>
        /// 重置密码service接口
        /// </summary>
        public string UriModifyPassword
        {
            get { return _systemSetting.GetPropertyValue<string>("update-pwd"); }
        }
        /// <summary>
        /// 通过sipc获取通讯录列表
        /// </summary>
        public string GetAddressBookInfo
        {
            get { return _systemSetting.GetPropertyValue<string>("get-addressbook-info"); }
        }
        /// <summary>
        /// 获取资讯tab更新信息
        /// </summary>
        public string UriGetTabInfo
        {
           get { return _systemSetting.GetPropertyValue<string>("get-tab-info"); }
        }
        /// <summary>
        /// 获取活动服务器url
        /// </summary>
        public string UriInformContact
        {
            get { return _systemSetting.GetPropertyValue<string>("inform-xenoim-url"); }
        }

        /// <summary>
        /// 重置密码跳转页面
        /// </summary>
        public string UrlGetPwd
        {
            // Unlike the plain getters, this one passes _defaultUrl as the default value to
            // GetPropertyValue. The neighbouring *-url getters that do the same share this one
            // address.
            get { return _systemSetting.GetPropertyValue<string>("get-pwd-url", _defaultUrl); }
        }

        /// <summary>
        /// 修改密码跳转页面
        /// </summary>
        public string UrlUpdatePwd
        {
            get { return _systemSetting.GetPropertyValue<string>("update-pwd-url", _defaultUrl); }
        }

        /// <summary>
        /// 快速注册跳转
        /// </summary>
        public string UrlLiteUserRegister
        {
            get { return _systemSetting.GetPropertyValue<string>("lite-user-register-url", _defaultUrl); }
        }

        /// <summary>
        /// 快速注册跳转（登陆前）
        /// </summary>
        public string UrlLiterUserRegisterBeforLogin
        {
            // A plain field-backed value that does not go through SystemSetting. It lives only in
            // this object and starts over at _defaultUrl in a new instance.
            get { return _UrlLiterUserRegisterBeforLogin;}
            set{ _UrlLiterUserRegisterBeforLogin = value; }
        }
        
        /// <summary>
        /// 重置密码跳转页面（登陆前）
        /// </summary>
        public string UrlGetPwdBeforLogin
        {
            get { return _UrlGetPwdBeforLogin; }
            set { _UrlGetPwdBeforLogin = value; }
        }

        /// <summary>
        /// 迁移绑定完后跳转
        /// </summary>
        public string UrlBindMobile
        {
            get { return _systemSetting.GetPropertyValue<string>("bind-mobile-url", _defaultUrl); }
        }

        /// <summary>
        /// 设置密码问题跳转
        /// </summary>
        public string UrlSetPwdQuestion
        {
            get { return _systemSetting.GetPropertyValue<string>("set-pwd-question-url", _defaultUrl); }
        }

        /// <summary>
        /// 忘记密码跳转
        /// </summary>
        public string UrlQueryPwdQuestion
        {
            get { return _systemSetting.GetPropertyValue<string>("query-pwd-question-url", _defaultUrl); }
        }

        /// <summary>
        /// No default value is passed here, unlike the *-url getters above it.
        /// </summary>
        public string UrlBindMobileoremail
        {
            get { return _systemSetting.GetPropertyValue<string>("bind-mobileoremail-url"); }
        }

        public string UrlWebCMService
        {
            get { return _systemSetting.GetPropertyValue<string>("web-cm-service-url"); }
        }

        /// <summary>
        /// Builds the servers fragment for the config file. Each element name is the same key its
        /// property reads, so the names must change together with the getters. Values pass
        /// through StringHelper.EncodString.
        /// </summary>
        public override string ToString()
        {
            // Element order here sets the output order. Properties such as UriGetAD, UriGroupDisk,
            // UriInitProfile, UriSendmmsV4 and the two pre-login URLs have no element, so their
            // values are not carried in this fragment.
            StringBuilder sb = new StringBuilder();
            // The version attribute comes from SystemSetting.SvrUriVerion, not from any key that
            // this class reads.
            sb.Append(String.Format("<servers version=\"{0}\">", _systemSetting.SvrUriVerion));
            sb.Append(String.Format("<{0}>{1}</{0}>", "server-caps", StringHelper.EncodString(ServerCaps)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "server-version", StringHelper.EncodString(ServerVersion)));
            sb.Append(string.Format("<sipc-proxy>{0}</sipc-proxy>", StringHelper.EncodString(SipcProxy)));
            sb.Append(string.Format("<sipc-ssl-proxy>{0}</sipc-ssl-proxy>", StringHelper.EncodString(SipcSslProxy)));
            sb.Append(string.Format("<http-tunnel>{0}</http-tunnel>", StringHelper.EncodString(UriHttpTunnel)));
            sb.Append(string.Format("<get-pic-code>{0}</get-pic-code>", StringHelper.EncodString(UriGetPicCode)));
            sb.Append(string.Format("<get-system-status>{0}</get-system-status>", StringHelper.EncodString(UriGetSystemStatus)));
            sb.Append(string.Format("<j2me-adapter>{0}</j2me-adapter>", StringHelper.EncodString(UriJ2meAdapter)));
            sb.Append(string.Format("<portal>{0}</portal>", StringHelper.EncodString(UriPortal)));
            sb.Append(string.Format("<gs-ad-url>{0}</gs-ad-url>", StringHelper.EncodString(UriGroupSearchAd)));
            sb.Append(string.Format("<group-create-topic-url>{0}</group-create-topic-url>", StringHelper.EncodString(UriGroupCreateTopic)));
            sb.Append(string.Format("<get-uri>{0}</get-uri>", StringHelper.EncodString(UriGet)));
            sb.Append(string.Format("<sub-service>{0}</sub-service>", StringHelper.EncodString(UriSubSvc)));
            sb.Append(string.Format("<apply-sub-service>{0}</apply-sub-service>", StringHelper.EncodString(UriApplySubSvc)));
            // Both sign-in elements are written. The first takes the old key alone; the second
            // takes UriSsiAppSignIn, which yields the old URI when the v2 key is empty. In that
            // case the two elements carry the same text.
            sb.Append(string.Format("<ssi-app-sign-in>{0}</ssi-app-sign-in>", StringHelper.EncodString(UriSsiAppSignInOld)));
            sb.Append(string.Format("<ssi-app-sign-in-v2>{0}</ssi-app-sign-in-v2>", StringHelper.EncodString(UriSsiAppSignIn)));
            sb.Append(string.Format("<ssi-app-sign-out>{0}</ssi-app-sign-out>", StringHelper.EncodString(UriSsiAppSignOut)));
            sb.Append(string.Format("<get-general-info>{0}</get-general-info>", StringHelper.EncodString(UriGetGeneralInfo)));
            sb.Append(string.Format("<group-category>{0}</group-category>", StringHelper.EncodString(GroupCategory)));
            sb.Append(string.Format("<group-website>{0}</group-website>", StringHelper.EncodString(GroupWebsite)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "stun-urls", StringHelper.EncodString(UriStun)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "get-svc-order-status", StringHelper.EncodString(UriGetSvcOrderStatus)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "email-adapter", StringHelper.EncodString(EmailAdapter)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "feike-user-home-url", StringHelper.EncodString(FeikeUserHomeUrl)));

            // These getters pass _defaultUrl as a default, so the text written is whatever
            // GetPropertyValue returns with that default, not necessarily a value stored under the
            // key.
            sb.Append(String.Format("<{0}>{1}</{0}>", "get-pwd-url", StringHelper.EncodString(UrlGetPwd)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "update-pwd-url", StringHelper.EncodString(UrlUpdatePwd)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "lite-user-register-url", StringHelper.EncodString(UrlLiteUserRegister)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "bind-mobile-url", StringHelper.EncodString(UrlBindMobile)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "set-pwd-question-url", StringHelper.EncodString(UrlSetPwdQuestion)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "query-pwd-question-url", StringHelper.EncodString(UrlQueryPwdQuestion)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "bind-mobileoremail-url", StringHelper.EncodString(UrlBindMobileoremail)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "web-cm-service-url", StringHelper.EncodString(UrlWebCMService)));
            // Writing matching-portal keeps the key that MatchingEnabled is derived from.
            sb.Append(String.Format("<{0}>{1}</{0}>", "matching-portal", StringHelper.EncodString(MatchingPortal)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "crbt-portal", StringHelper.EncodString(CrbtPortal)));
            sb.Append(String.Format("<{0}>{1}</{0}>", "inform-xenoim-url", StringHelper.EncodString(UriInformContact)));
            sb.Append("</servers>");
            return sb.ToString();
        }

        /// <summary>
        /// 服务器是否支持V3架构
        /// </summary>
        public bool SupportV3
        {
            get
            {
                // Contains is an ordinal, case-sensitive substring test. A caps string such as
                // "simple-im;arch-v3" gives true, while "ARCH-V3" gives false. A null ServerCaps
                // throws here rather than giving false.
                return ServerCaps.Contains("arch-v3");
            }
        }
    }
}
