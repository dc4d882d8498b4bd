/*
 * Sign-in details carried inside a credential; BinarySerializer writes and reads these fields as
 * text or tick counts.
 */
using System;

namespace Zenmevio.Services.Ssi
{
    /// <summary>
    /// GetSignInInfoLen must return nine lengths: first the body size, then the byte lengths of
    /// UserType's name, UserUri, Domain, UserIp, UserMobileNo, the two tick fields and UserSid, in
    /// that order.
    /// </summary>
    public interface ISignInInfo
    {

        /// <summary>
        /// 用户Uri(包含imsi,sip,sips,短号等)
        /// </summary>
        string UserUri { get;set;}

        /// <summary>
        /// 用户登录域
        /// </summary>
        string Domain { get;set;}
        /// <summary>
        /// 用户SID
        /// </summary>
        string UserSid { get;set;}

        /// <summary>
        /// 登录用户类型,WEB登录、APP登录、WAP登录的三种类型
        /// </summary>
        SSIUserType UserType { get; set;}
        /// <summary>
        /// 登录时间
        /// </summary>
        DateTime SignInTime { get; set; }

        /// <summary>
        /// 凭据超时失效时间
        /// </summary>
        DateTime SignInTimeOut { get; set; }

        /// <summary>
        /// 用户登录IP
        /// </summary>
        string UserIp { get; set; }

        /// <summary>
        /// 用户登录MOBILENO
        /// </summary>
        string UserMobileNo { get; set; }

        /// <summary>
        /// 获取当前SIGNIN,各对象长度。
        /// </summary>
        /// <returns></returns>
        ushort[] GetSignInInfoLen();
    }
}
