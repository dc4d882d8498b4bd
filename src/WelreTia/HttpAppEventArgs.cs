/*
 * Base event data for HTTP-driven operations. It carries a WebException, an HTTP status code, a
 * provision result code, an error message, a response body and a short-message error flag. Derived
 * event-args classes add their own results on top of these. Only the two code setters are
 * internal, so only this assembly assigns the codes; the other properties can be set by any
 * caller.
 */
using System;
using System.Net;


namespace WelreTia
{
    public class HttpAppEventArgs : EventArgs
    {
        /// <summary>
        /// The message and the body start empty. The exception stays null, both codes read 0 and
        /// SMSError reads false until they are assigned.
        /// </summary>
        public HttpAppEventArgs()
        {
            _errorMessage = String.Empty;
            _responseBody = String.Empty;
        }
        /// <summary>
        /// Http web request exception
        /// </summary>
        private WebException wEx;
        public WebException WebException
        {
            get
            {
                return wEx;
            }
            set
            {
                wEx = value;
            }
        }

        /// <summary>
        /// 对应Http状态吗
        /// </summary>
        private int _httpStautsCode;
        /// <summary>
        /// Assigned only inside this assembly; it reads 0 until a status is stored.
        /// </summary>
        public int HttpStautsCode
        {
            get
            {
                return _httpStautsCode;
            }
            internal set
            {
                _httpStautsCode = value;
            }
        }
        /// <summary>
        /// Provision处理结果码
        /// </summary>
        private int _errorCode;
        /// <summary>
        /// Exposed as ProvisionErrorCode over the field _errorCode; it reads 0 until it is assigned
        /// internally.
        /// </summary>
        public int ProvisionErrorCode
        {
            get
            {
                return _errorCode;
            }
            internal set
            {
                _errorCode = value;
            }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
            }
        }
        /// <summary>
        /// Body内容
        /// </summary>
        private string _responseBody;
        public string ResponseBody
        {
            get
            {
                return _responseBody;
            }
            set
            {
                _responseBody = value;
            }
        }
        /// <summary>
        /// 短信发送错误
        /// </summary>
        private bool _isSMSError;
        public bool SMSError
        {
            get
            {
                return _isSMSError;
            }
            set
            {
                _isSMSError = value;
            }
        }

    }
}
