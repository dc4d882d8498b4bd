/*
 * Turns a login failure into a stage code, an error code and a message the user can read, and
 * defines two exception types for SIPC status failures and SSI authentication failures. A caller
 * sets ExType and Stage, usually supplies an inner exception, and then reads PlainText. The getter
 * chooses a path by ExType, and for web and SIPC failures it hands off to HandleWebException or
 * HandleSipCException, which read the inner exception. Most paths build their text with
 * GetErrorExplain. That method joins the two codes and adds one explanation chosen by the error
 * code and one chosen by the stage. The code and text fields are shared state that these paths
 * fill in as they run.
 */
using System;

using System.Runtime.Serialization;
using Resource = Zenmevio.Client.Resource;

namespace WelreTia
{
    /// <summary>
    /// 客户端在登录过程中由网络、SIP会话等遇到的错误
    /// </summary>
    [Serializable]
    public class LoginException : Exception
    {
        /// <summary>
        /// HandleWebException uses this as the starting status value, so a failure without an HTTP
        /// response matches none of its status cases.
        /// </summary>
        private const int httpOk = 200;
        /// <summary>
        /// Never cleared between reads of PlainText. A path that assigns no text of its own returns
        /// the text left by an earlier read, and the fallbacks fill it only while it is empty.
        /// </summary>
        private string plainText;
        /// <summary>
        /// Holds the integer value of Stage. GetErrorExplain matches it against stage codes such as
        /// 1000 to 1030 to choose the advice it adds.
        /// </summary>
        private int bizCode;
        /// <summary>
        /// Each failure category gets its own numeric form of this code. It can be a raw value, a
        /// value with a one-digit prefix such as 15 or 2486, or a fixed marker such as 1999.
        /// </summary>
        private int errorCode;

        public LoginException()
        {
        }

        public LoginException( string message )
            : base( message )
        {
        }

        public LoginException( string message, Exception inner )
            : base( message, inner )
        {
        }

        /// <summary>
        /// Only the base exception data is restored. exType keeps its field initializer value
        /// WebException, and stage is 0 until it is set again.
        /// </summary>
        protected LoginException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        /// <summary>
        /// The default type is WebException, so an exception built without setting ExType is
        /// treated as a network failure.
        /// </summary>
        private ExceptionType exType = ExceptionType.WebException;
        /// <summary>
        /// 异常类型
        /// </summary>
        public ExceptionType ExType
        {
            get
            {
                return exType;
            }
            set
            {
                exType = value;
            }
        }

        /// <summary>
        /// Its integer value becomes bizCode in every path that computes codes.
        /// </summary>
        private LoginStage stage;
        /// <summary>
        /// 发生异常的登录阶段
        /// </summary>
        public LoginStage Stage
        {
            get { return stage; }
            set { stage = value; }
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
        }

        /// <summary>
        /// 提示代码
        /// </summary>
        public int BizCode
        {
            get
            {
                return bizCode;
            }
        }

        /// <summary>
        /// 客户端登录失败的提示
        /// </summary>
        public string PlainText
        {
            // This getter computes and stores bizCode, errorCode and plainText. ErrorCode and
            // BizCode are only filled after PlainText has been read at least once.
            get
            {
                // Each case sets only some of the fields. The SSIAuthException case and the
                // default case leave bizCode and errorCode as they already were.
                switch ( ExType )
                {
                    case ExceptionType.WebException:
                        HandleWebException();
                        break;
                    case ExceptionType.XmlException:
                    case ExceptionType.XPathException:
                        // The integer value of the exception type itself is the starting error
                        // code, before the category prefix is added.
                        bizCode = (int)Stage;
                        errorCode = (int)ExType;
                        // A leading digit marks the category by turning a code below 1000 into a
                        // four-digit code. For example, 5 becomes 15, while 1000 and above stay
                        // unchanged.
                        if ( errorCode < 1000 )
                            Int32.TryParse( string.Format( "1{0}", errorCode ), out errorCode ); //前面加1用来区分xml和xpath错误
                        // For example, stage 1002 with a type value that becomes 15 gives text
                        // that starts with "100215。". No error explanation is added, because 15
                        // matches no error case, but the advice for stage 1002 is added.
                        plainText = string.Format( Resource.StringTable.MsgLoginFailedWithCode, GetErrorExplain( bizCode, errorCode ) );
                        break;
                    case ExceptionType.FunctionException:
                        bizCode = (int)Stage;
                        errorCode = (int)ExType;
                        // No message is built here, so this case falls back to the generic
                        // MsgLoginFailed text.
                        if ( errorCode < 1000 )
                            Int32.TryParse( string.Format( "4{0}", errorCode ), out errorCode ); //前面加4用来区分与web异常
                        break;
                    case ExceptionType.CommonException:
                        bizCode = (int)Stage;
                        errorCode = (int)ExType;
                        if ( errorCode < 1000 )
                            Int32.TryParse( string.Format( "3{0}", errorCode ), out errorCode ); //前面加3用来区分与web异常
                        plainText = string.Format( Resource.StringTable.MsgLoginFailedWithCode, GetErrorExplain( bizCode, errorCode ) );
                        break;
                    // The SIPC handler sets bizCode, errorCode and plainText itself.
                    case ExceptionType.SipCException:
                        HandleSipCException();
                        break;
                    case ExceptionType.SSIAuthException:
                        // InnerException must be set for this type. When it is null, this line
                        // throws.
                        if ( InnerException.Message == Resource.StringTable.MsgLoginClientVersionError )
                        {
                            // The version error is detected by comparing the inner message text
                            // with the resource string, so the inner exception must carry exactly
                            // that text for this message to appear.
                            plainText = Resource.StringTable.MsgLoginClientVersionError;
                            break;
                        }
                        // Any other inner message is reported as an authorization failure. No
                        // codes are set on this path.
                        plainText = Resource.StringTable.User.MsgUnauthorization;
                        break;
                    case ExceptionType.OfflineLoginException:
                        bizCode = (int)Stage;
                        errorCode = (int)ExType;
                        if ( errorCode < 1000 )
                            Int32.TryParse( string.Format( "9{0}", errorCode ), out errorCode ); //前面加9用来区分与web异常
                        // The code gets the 9 prefix, but the text is a fixed offline message that
                        // does not include it.
                        plainText = Resource.StringTable.MsgOfflineLoginException;
                        break;
                    default:
                        break;
                }

                // Fallback for types that set no text, including the default case and
                // FunctionException.
                if ( string.IsNullOrEmpty( plainText ) )
                    plainText = Resource.StringTable.MsgLoginFailed;

                return plainText;
            }
        }

        /// <summary>
        /// 处理webexception
        /// </summary>
        private void HandleWebException()
        {
            // Set before the type check so that both branches, and the fallback text, use the
            // stage code.
            bizCode = (int)Stage;
            if ( InnerException is System.Net.WebException )
            {
                System.Net.WebException webException = (System.Net.WebException)InnerException;
                // The numeric code is computed by ExceptionHandler. GetErrorExplain later matches
                // it against its 14xx to 18xx cases.
                errorCode = ExceptionHandler.HandleWebException( webException );
                // Starts at 200 so that a WebException without an HTTP response matches no status
                // case and falls through to the coded text.
                int statusCode = httpOk;
                // Only an HttpWebResponse carries a status code. Any other response leaves the
                // value at 200.
                if ( webException.Response is System.Net.HttpWebResponse )
                {
                    statusCode = ( int )( ( System.Net.HttpWebResponse )webException.Response ).StatusCode;
                }
                // Status texts are defined only for the SSI portal stage and the URI retrieval
                // stage. In every other stage the coded fallback text is used.
                switch ( Stage )
                {
                    case LoginStage.LoginToSSIPortal:
                        switch ( statusCode )
                        {
                            case 404:
                                plainText = Resource.StringTable.MsgLoginNotIicUser;
                                break;
                            case 401:
                                plainText = Resource.StringTable.User.MsgUnauthorization;
                                break;
                            case 410:
                                plainText = Resource.StringTable.MsgLoginClientDisable;
                                break;
                            // Statuses 431 to 434 each map to a separate account state message.
                            case 431:
                                plainText = Resource.StringTable.MsgLoginSIDChanging;
                                break;
                            case 432:
                                plainText = Resource.StringTable.MsgLoginSIDDisable;
                                break;
                            case 433:
                                plainText = Resource.StringTable.MsgLoginSuspend;
                                break;
                            case 434:
                                plainText = Resource.StringTable.MsgLoginInvalidation;
                                break;
                            default:
                                break;
                        }
                        break;
                    case LoginStage.RetriveUri:
                        switch ( statusCode )
                        {
                            // The same 404 status gives a different text here than at the SSI
                            // portal stage, because the text is chosen by stage first and status
                            // second.
                            case 404:
                                plainText = Resource.StringTable.MsgLoginServiceClosed;
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // 1999 marks a web-type failure whose inner exception is not a WebException.
                errorCode = 1999;
            }
            // The coded text is built only when no status case set a text, so a matched status
            // hides the numeric code from the message.
            if ( string.IsNullOrEmpty( plainText ) )
                plainText = string.Format( Resource.StringTable.MsgLoginFailedWithCode, GetErrorExplain( bizCode, errorCode ) );
        }

        /// <summary>
        /// 得到错误详细说明
        /// </summary>
        /// <param name="_bizCode"></param>
        /// <param name="_errorCode"></param>
        /// <returns></returns>
        private string GetErrorExplain( int _bizCode, int _errorCode )
        {
            // The message begins with the stage code followed directly by the error code. For
            // example, stage 1002 with error 1407 gives "10021407。".
            string msg = string.Format("{0}{1}。", _bizCode, _errorCode);
            // Many codes share the same generic network text. A code without a case, for example
            // 1615, adds no explanation, and only the code prefix and the stage advice remain.
            switch( _errorCode )
            {
                //域名无法解析
                case 1400:
                case 1401:
                case 1402:
                case 1403:
                case 1404:
                case 1405:
                case 1406:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                //连接超时
                case 1407:
                    msg += "由于网络问题，无法链接服务器，";
                    break;
                //连接强制关闭
                case 1408:
                    msg += "您遇到了临时性网络故障，请稍候重试，";
                    break;
                // The labels from here down to 1501 share one body, so codes 1409 to 1417 get the
                // same text as 1500 and 1501.
                case 1409:      //连接错误（连接发送或接受失败）
                case 1410:      //连接错误（验证失败）
                case 1411:      //连接错误（内部连接错误）
                case 1412:      //连接错误（连接异常，暂时无法连接到报头）
                case 1413:      //连接错误（无法识别 Content-Type HTTP 标头值）
                case 1414:      //连接错误（已达到指定的 Web 代理的网络端口与请求服务器之间的连接数限制）
                case 1415:      //连接错误（无法解释标头值）
                case 1416:      //连接错误（用于对 Keep-alive 还是 Close 进行流量控制，以完成请求）
                case 1417:      //连接错误（没有指定请求数据的 Content-Length HTTP 标头值）
                //发送请求时，未找到协议
                case 1500:
                //发送请求时，http协议处理错误
                case 1501:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                //连接被拒绝
                case 1502:
                    msg += "您的计算机网络连接出现问题，导致连接服务器错误，";
                    break;
                //收到错误的响应
                case 1503:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                //读错误，响应操作过程中出错
                case 1504:
                    msg += "您的计算机网络连接出现问题，客户端没有响应服务器的请求，";
                    break;
                //创建请求时出错,系统也无法恢复
                case 1505:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                //请求超时
                case 1601:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                //请求被取消
                case 1602:
                    msg += "您的网络环境或防火墙限制了访问服务器的请求，";
                    break;
                //请求失败
                case 1603:
                    msg += "您的计算机网络连接出现问题，无法连接代理服务器域名，";
                    break;
                //通信失败
                case 1604:
                    msg += "您可能遇到了临时性的网络故障，";
                    break;
                //发送https请求失败
                case 1605:
                    msg += "您的网络环境对链接进行了特殊的限制。或者代理服务器不允许https（安全通道）访问外部网页，";
                    break;
                //证书不受信任
                //服务器证书验证失败
                case 1606:
                case 1607:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                case 1608:
                    msg += "您遇到了数据传输错误，";
                    break;
                case 1609:
                    msg += "您使用的代理服务器/路由器/防火墙上限制了网络数据包的大小，";
                    break;
                case 1610:
                    msg += "您的网络繁忙，导致请求失败，";
                    break;
                //无法连接到服务器
                case 1611:
                    msg += "您和服务器之间无法建立链接，";
                    break;
                //客户端遇到协议错误
                case 1612:
                    msg += "您的联网设置或代理错误，导致协议错误，";
                    break;
                case 1613:
                    msg += "您的计算机网络连接出现问题，客户端没有接收到完整的信息，";
                    break;
                case 1614:
                    msg += "您遇到了异常错误，客户端取消了服务器的请求，";
                    break;
                case 1616:
                    msg += "您的计算机网络连接出现问题，无法连接服务器并运行客户端请求，";
                    break;
                case 1617:
                case 1618:
                    msg += "您可能遇到了网络连接问题或故障，";
                    break;
                case 1619:
                    msg += "您遇到了一般性网络故障，";
                    break;
                //对方取消了数据接收
                case 1620:
                //没有足够权限访问文件
                case 1621:
                //代理服务器无效
                case 1805:
                    // Codes 1620, 1621 and 1805 all share this text, even though 1805 lies outside
                    // the 16xx group.
                    msg += "您的计算机网络连接出现问题，";
                    break;
                //失败的连接尝试
                case 1800:
                    msg += "您当时可能遇到了网络设备（网卡、网线、无线网络）故障，";
                    break;
                //表情迅雷等其他接口
                case 2900:
                    // Codes 2900 and 2901 get two slightly different wordings of a short-lived
                    // network error.
                    msg += "您可能遇到了短暂网络错误，";
                    break;
                case 2901:
                    msg += "您遇到了短暂的网络错误或故障，";
                    break;
                default:
                    break;
            }
            
            // The stage-specific advice is added after the error text, so both parts can appear
            // together. Unknown codes add nothing.
            switch( _bizCode )
            {
                //初始化SSI门户网站时
                case 1000:
                //获得主备SIPC服务器时
                case 1001:
                //向飞信服务器发送鉴权信息时
                case 1002:
                //处理SSI鉴权时
                case 1003:
                //处理鉴权结果时
                case 1004:
                //发送个人信息请求时
                case 1005:
                    // Stage codes 1000 to 1005 all get this general advice to check the network
                    // settings.
                    msg += "请您检查网络设置后再次尝试。如需帮助请访问www.im-help.example/help。";
                    break;
                //发送注册信息时
                case 1010:	
                    // Stage 1010 adds a note that the registration information could not be
                    // obtained before the general advice.
                    msg += "无法获取您的注册信息。请您检查网络设置后再次尝试。如需帮助请访问www.im-help.example/help。";
                    break;
                //获取服务器列表时
                case 1015:
                //获取联系人列表时
                case 1017:
                //获取联系人列表详细信息时
                case 1020:
                //返回联系人列表详细信息时
                case 1025:
                    // Stage codes 1015, 1017, 1020 and 1025 all report that the contact list could
                    // not be obtained.
                    msg += "无法获取您的联系人列表。请您检查网络设置后再次尝试。如需帮助请访问www.im-help.example/help。";
                    break;
                //拉取表情素材时
                //拉取迅雷素材时
                //拉取动感素材时
                case 1030:
                    // Stage 1030 reports that personal information could not be obtained, although
                    // the labels above it name material downloads.
                    msg += "无法获取您的个人信息。请您检查网络设置后再次尝试。如需帮助请访问www.im-help.example/help。";
                    break;

                default:
                    break;
            }
            
            // When the stage adds nothing, the result ends with the trailing comma of the error
            // text. For example, stage 1012 with error 1407 gives "10121407。由于网络问题，无法链接服务器，".
            return msg;
        }

        /// <summary>
        /// 处理SipCException
        /// </summary>
        private void HandleSipCException()
        {
            // As in the web handler, bizCode is set before the type check so that both branches
            // share it.
            bizCode = (int)Stage;
            if ( InnerException is SipCException )
            {
                SipCException sipcException = (SipCException)InnerException;
                // The status is read when PlainText is read, so a change made through the
                // SipCStatusCode setter before that point still takes effect.
                switch ( sipcException.SipCStatusCode )
                {
                    case 404:
                        // Statuses 404 and 522 store the raw status without the 2 prefix. Because
                        // they also set a text, the code reaches the caller only through
                        // ErrorCode.
                        errorCode = 404;
                        plainText = Resource.StringTable.MsgLoginServiceClosed;
                        break;
                    case 522:
                        errorCode = 522;
                        plainText = Resource.StringTable.MsgLoginNotIicUser;
                        break;
                    // Error code is not set for 432, so the code keeps its previous value or 0.
                    case 432:
                        // This message is a literal string, not a resource string.
                        plainText = "用户已启用新的飞信号，当前飞信号已停止使用";
                        break;
                    default:
                        // Other SIPC statuses are prefixed with 2, for example 486 becomes 2486,
                        // which keeps them apart from the web codes.
                        Int32.TryParse( string.Format( "2{0}", sipcException.SipCStatusCode ), out errorCode );
                        break;
                }
            }
            else
            {
                // 2999 marks a SIPC-type failure whose inner exception is not a SipCException.
                errorCode = 2999;
            }
            // Applies only when no status case set a text, including the 2999 branch and statuses
            // that were given a prefix.
            if ( String.IsNullOrEmpty( plainText ) )
                plainText = string.Format( Resource.StringTable.MsgLoginFailedWithCode, GetErrorExplain( bizCode, errorCode ) );
        }
    }

    /// <summary>
    /// Carries a SIPC response status together with the message. LoginException reads that status
    /// from its inner exception on the SIPC path.
    /// </summary>
    [Serializable()]
    public class SipCException : Exception
    {
        /// <summary>
        /// Chains to the full constructor with no inner exception.
        /// </summary>
        public SipCException( int statusCode, string message )
            : this( statusCode, message, null )
        { }

        public SipCException( int statusCode, string message, Exception inner )
            : base( message, inner )
        {
            sipCStatusCode = statusCode;
        }
        protected SipCException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
            : base( info, context )
        { }

        private int sipCStatusCode;
        /// <summary>
        /// Holds the SIPC response status. It is not written into serialization data, so a
        /// deserialized instance has 0.
        /// </summary>
        public int SipCStatusCode
        {
            get
            {
                return sipCStatusCode;
            }
            set
            {
                sipCStatusCode = value;
            }
        }
    }

    /// <summary>
    /// Adds no members beyond the standard exception constructors.
    /// </summary>
    [Serializable()]
    public class SSIAuthException : Exception
    {
        public SSIAuthException() : base() { }
        public SSIAuthException( string message ) : base( message ) { }
        public SSIAuthException( string message, Exception inner ) : base( message, inner ) { }
        protected SSIAuthException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base( info, context ) { }
    }
}
