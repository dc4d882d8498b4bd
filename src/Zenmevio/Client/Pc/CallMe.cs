/*
 * Parses callme request strings, checks their MD5 signature, and either opens a stranger
 * conversation at once or keeps the request in a three-slot ring buffer until the user comes
 * online. InitCallMe must be called first, because it stores the main form that every later step
 * uses and subscribes to the current user's status changes. ParseCallMeParams writes into the slot
 * at _latestIndex and advances the index only when that slot still holds a complete record. When
 * the user goes Online, CurrentUser_StatusChanged walks every slot, drops records older than ten
 * minutes and starts conversations for the rest.
 */
using System;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 被Callme的客户端是否已处于登录状态
    /// C2C                 接收者未登录      接收者已登录
    /// 直接回调             成功            成功
    /// 间接回调             登录后处理       被接受者未登录时保存近n个CallMe请求然后进行处理
    /// 
    /// 回调的必要信息:对方的fetion id ,cmd动作标识，可能会有的额外信息 sid sipuri uri
    /// 
    /// CallMe object
    /// 
    /// </summary>
    public static  class CallMe
    {
        /// <summary>
        /// Capacity of the ring buffer; with 3 slots, a fourth stored request overwrites the oldest
        /// one.
        /// </summary>
        private static readonly int _maxCallMeCount = Convert.ToInt32(3);
        /// <summary>
        /// Ring buffer of pending requests. Slots are created on first write and then reused
        /// through Clear; they are never set back to null.
        /// </summary>
        private static CallMeInfo[] _callMeInfoes = new CallMeInfo[_maxCallMeCount];
        /// <summary>
        /// Slot the next parsed request is written to, kept in 0..length-1 by the wraparound in
        /// ParseCallMeParams; the slot just before it holds the newest stored request.
        /// </summary>
        private static int _latestIndex = 0;

        #region callme info
        private static MainForm _mainForm = null;
        /// <summary>
        /// Set when the login control was prefilled with the caller's id while the user was not
        /// logged in.
        /// </summary>
        private static bool _userAccountFilled = false;
        #endregion callme info

        #region process callme info
        /// <summary>
        /// Must run before any parse or status event, since both read _mainForm without a null
        /// check.
        /// </summary>
        public static void InitCallMe(MainForm mainForm)
        {
            _mainForm = mainForm;
            //订阅用户状态变化时间
            _mainForm.CurrentUser.StatusChanged += new EventHandler<WelreTia.UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }
        /// <summary>
        /// on user status changed
        /// </summary>
        /// <param name="sender">parameter none</param>
        /// <param name="e">parameter none</param>
        public static void CurrentUser_StatusChanged(object sender, WelreTia.UserSatusChangedEventArgs e)
        {
            // Only a change to Online drains pending requests; Offline and all other states leave
            // the buffer untouched.
            switch (e.NewStatus)
            {
                case Client.UserAccountStatus.Online:
                    for (int iCallMe = 0; iCallMe < _callMeInfoes.Length; iCallMe++)
                    {
                        // Skips empty slots and slots wiped by Clear, whose fields are all empty.
                        if (null != _callMeInfoes[iCallMe] && _callMeInfoes[iCallMe].IsValid())
                        {
                            //判断时间是否过期
                            if ((DateTime.Now - _callMeInfoes[iCallMe].CallMeTime) >= 
                                new TimeSpan(0, 0,0,600))
                            {
                                // Requests 600 seconds or older are discarded rather than acted
                                // on; for example, a request stored 601 seconds before the Online
                                // event is dropped.
                                _callMeInfoes[iCallMe].Clear();
                                continue;
                            }
                            //判断是否已经处理过
                            if (!_callMeInfoes[iCallMe].Processed)
                            {
                                // A conversation starts only when the request's From matches the
                                // logged-in user's id and ToUri differs from FromUri, so a request
                                // that targets its own sender never opens a chat.
                                if (_mainForm.AccountManager.CurrentUser.InnerInternalId == _callMeInfoes[iCallMe].FromId
                                    && _callMeInfoes[iCallMe].Tourid!=_callMeInfoes[iCallMe].Fromurid)
                                {
                                    // Marked processed before the call, so the flag is already set
                                    // if StartStrangerConversation throws.
                                    _callMeInfoes[iCallMe].Processed = true;
                                    _mainForm.ConversationManager.StartStrangerConversation(_mainForm, _callMeInfoes[iCallMe].Tourid,
                                                                                            _callMeInfoes[iCallMe].Source,
                                                                                            _callMeInfoes[iCallMe].Nickname);
                                }
                                // The slot is cleared whether or not a conversation was started,
                                // so each stored request is tried at most once.
                                _callMeInfoes[iCallMe].Clear();
                            }
                        }
                    }
                    break;
                case Client.UserAccountStatus.Offline:
                    break;
                default:
                    break;
            }
        }
        #endregion process callme info


        #region arrange callme index

        /// <summary>
        /// Returns the slot just before currIndex in ring order, or null if that slot is empty or
        /// incomplete. Index 0 wraps to the last slot, so with 3 slots currIndex 0 yields slot 2
        /// and currIndex 2 yields slot 1.
        /// </summary>
        private static CallMeInfo PreCallMeInfo(int currIndex)
        {
            int preIndex = -1;
            CallMeInfo preCallMeInfo = null;
            if (currIndex < 0 && currIndex > _callMeInfoes.Length - 1)
            {
                throw new ArgumentOutOfRangeException("currIndex");
            }
            if (currIndex == 0)
            {
                preIndex = _callMeInfoes.Length - 1;
            }
            else
            {
                preIndex = currIndex - 1;
            }
            preCallMeInfo = _callMeInfoes[preIndex];
            if (null != preCallMeInfo && preCallMeInfo.IsValid())
            {
                return preCallMeInfo;
            }
            return null;
        }

        #endregion arrange callme index

        /// <summary>
        /// 解析参数并执行相同动作，已经登录就直接执行，还没有登录，就记录下来之后处理
        /// </summary>
        /// <param name="callMeParams"></param>
        public static int ParseCallMeParams(string callMeParams)
        {
            // Returns 0 when the request was parsed and kept, 1 when it was ignored as a repeat,
            // and 2 on any failure or when an online user is not the request's sender.
            int result;
            try
            {
                // One timestamp serves both the repeat check and the stored request time.
                DateTime callMeTime = DateTime.Now;
                //Ignore requests arriving within 3 seconds of the previous one.
                CallMeInfo preCallMeInfo = PreCallMeInfo(_latestIndex);
                // Because _latestIndex points at the next free slot, the previous slot holds the
                // newest stored request. Anything arriving less than 3000 ms after it returns 1
                // without parsing: a request 2.5 s later is ignored, while one 3.0 s later is
                // parsed.
                if (null != preCallMeInfo && preCallMeInfo.IsValid() && (callMeTime - preCallMeInfo.CallMeTime) < new TimeSpan(0, 0,0,0,3000))
                {
                    return 1;
                }
                // The protocol is the text before the first ':'. A string with no ':' or ending in
                // ':' is rejected, and a null string throws in IndexOf; the outer catch turns all
                // of these into result 2.
                int protocol_sep_index = callMeParams.IndexOf(CallMeKeyword.Char.Colon);
                string protocol;
                if (protocol_sep_index == -1 || protocol_sep_index == (callMeParams.Length - 1))
                {
                    throw new ArgumentException(callMeParams);
                }
                protocol = callMeParams.Substring(0, protocol_sep_index);
                switch (protocol)
                {
                    case CallMeKeyword.Protocol.Protocol_Fetion:
                        break;
                    default:
                        throw new ArgumentException("unknown protocol", protocol);
                }
                int cmd_sep_index = callMeParams.IndexOf(CallMeKeyword.Char.QuestionMark);
                string cmd;
                if (-1 == cmd_sep_index || cmd_sep_index == (callMeParams.Length - 1))
                {
                    throw new ArgumentException(callMeParams);
                }
                // The command is the text between the first ':' and the first '?'; for
                // 'fetion:chat?To=1&v=x' that is 'chat'.
                cmd = callMeParams.Substring(protocol_sep_index + 1, cmd_sep_index - (protocol_sep_index + 1));

               

                switch (cmd)
                {
                    case CallMeKeyword.Command.CMD_CHAT:
                        break;
                    default:
                        throw new ArgumentException("unknown command", cmd);
                }
                // The signature starts at the first '&v='. A missing mark is rejected, and so is a
                // mark with nothing after it, whose index equals the length minus the mark's three
                // characters.
                int check_sep_index = callMeParams.IndexOf(CallMeKeyword.ParamCheckMark);
                //&v=
                if (-1 == check_sep_index || check_sep_index == (callMeParams.Length - CallMeKeyword.ParamCheckMark.Length))
                {
                    throw new ArgumentException(callMeParams);
                }
                // Everything after '&v=' is taken as the expected signature, so '&v=' must be the
                // last parameter; any text after it becomes part of the compared value.
                string encoding_md5 = callMeParams.Substring(check_sep_index + CallMeKeyword.ParamCheckMark.Length);
                // The signed text is everything before '&v=' wrapped as FetionCmd(...); for
                // 'fetion:chat?To=1&v=x' the hashed string is 'FetionCmd(fetion:chat?To=1)'.
                string checkValue = "FetionCmd(" + callMeParams.Substring(0, check_sep_index) + ")";
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                md5.Initialize();
                // The digest is computed over Encoding.Default bytes, so the signer must use the
                // same encoding for non-ASCII values such as nicknames to verify.
                byte[] md5Value = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(checkValue));
                // An exact, case-sensitive match against the Base64 text of the 16-byte MD5 digest
                // is required.
                if (!System.Convert.ToBase64String(md5Value).Equals(encoding_md5))
                {
                    throw new ArgumentException("invalid parameters!", callMeParams);
                }
                // A slot is allocated on first use and overwritten in place afterwards.
                if(null==_callMeInfoes[_latestIndex])
                {
                    _callMeInfoes[_latestIndex] = new CallMeInfo();
                }
                _callMeInfoes[_latestIndex].Protocol = protocol;
                _callMeInfoes[_latestIndex].Cmd = cmd;
                _callMeInfoes[_latestIndex].CallMeTime = callMeTime;
                // Processed is reset so that a reused slot is treated as a new request.
                _callMeInfoes[_latestIndex].Processed = false;
                // checkValue is reused to hold the query between '?' and '&v='; for
                // 'fetion:chat?To=1&From=2&v=x' that is 'To=1&From=2'.
                checkValue = callMeParams.Substring(cmd_sep_index + 1, check_sep_index - (cmd_sep_index + 1));
                string[] paramsSplit = checkValue.Split(CallMeKeyword.Char.ParamDelimiter);
                for (int i = 0; i < paramsSplit.Length; i++)
                {
                    int paraNameSep = paramsSplit[i].IndexOf(CallMeKeyword.Char.NameValueDelimiter);
                    // Pairs containing 'Source' or 'Nickname' skip the shape check, so an empty
                    // value such as 'Nickname=' is allowed and replaced by a default below; every
                    // other pair needs '=' followed by a value.
                    if (paramsSplit[i].IndexOf("Source") < 0 && paramsSplit[i].IndexOf("Nickname") < 0)
                    {
                        if (-1 == paraNameSep || paraNameSep == (paramsSplit[i].Length - 1))
                        {
                            throw new ArgumentException("invalid name-value pairs!", paramsSplit[i]);
                        }
                    }
                    string paraName = paramsSplit[i].Substring(0, paraNameSep);
                    string paraValue = paramsSplit[i].Substring(paraNameSep + 1);
                    // Names are matched case-sensitively against CallMeKeyword.ParamName, and any
                    // other name fails the whole request. A repeated name overwrites its earlier
                    // value.
                    switch (paraName)
                    {
                        case CallMeKeyword.ParamName.To_id:
                            _callMeInfoes[_latestIndex].Toid = paraValue;
                            break;
                        case CallMeKeyword.ParamName.From_id:
                            _callMeInfoes[_latestIndex].FromId = paraValue;
                            break;
                        case CallMeKeyword.ParamName.Source_st:
                            // An empty Source falls back to a fixed default, so IsValid, which
                            // requires a non-empty source, still passes.
                            if ("" == paraValue)
                            {
                                _callMeInfoes[_latestIndex].Source ="xin";
                            }
                            else
                            {
                                _callMeInfoes[_latestIndex].Source = paraValue;
                            }
                            break;
                        case CallMeKeyword.ParamName.Nickname_st:
                            // Same fallback for an empty nickname.
                            if ("" == paraValue)
                            {
                                _callMeInfoes[_latestIndex].Nickname = "未知";
                            }
                            else
                            {
                                _callMeInfoes[_latestIndex].Nickname = paraValue;
                            }
                            break;
                        case CallMeKeyword.ParamName.touri_id:
                            _callMeInfoes[_latestIndex].Tourid = paraValue;
                            break;
                        case CallMeKeyword.ParamName.fromuri_id:
                            _callMeInfoes[_latestIndex].Fromurid = paraValue;
                            // FromFTid is derived from FromUri by fetionID, so 'sip:123@host'
                            // gives '123'. A FromUri without '@' makes fetionID throw, and the
                            // request fails with result 2.
                            _callMeInfoes[_latestIndex].FromFTid = fetionID(paraValue);
                            break;
                        default:
                            throw new ArgumentException("unknown parameter name!", paraName);
                    }
                }
                // Failures while acting on the account state are only logged, so the request still
                // reaches the validity check and storage below.
                try
                {
                    Client.UserAccountStatus Status = _mainForm.AccountManager.CurrentUser.Status;
                    switch (Status)
                    {
                        // When the user is offline or login failed, the request stays stored for
                        // the Online handler. If auto-login is off, the login control is also
                        // prefilled with the caller's id taken from FromUri.
                        case Client.UserAccountStatus.Offline:
                        case Client.UserAccountStatus.Failed:
                            if (!_mainForm.AccountManager.CurrentUser.AutoLogin)
                            {
                                ((EntryPointControl)_mainForm.AccountManager.EntryPointControl).CurrentId = _callMeInfoes[_latestIndex].FromFTid;
                                _userAccountFilled = true;
                            }
                            break;
                        case Client.UserAccountStatus.Online:
                            // When the user is online, the same sender and self-target test as the
                            // deferred path is applied at once. A mismatch returns 2 without
                            // advancing _latestIndex, so the next request reuses this slot.
                            if (_mainForm.AccountManager.CurrentUser.InternalId == _callMeInfoes[_latestIndex].FromId
                                && _callMeInfoes[_latestIndex].Fromurid != _callMeInfoes[_latestIndex].Tourid)
                            {
                                _callMeInfoes[_latestIndex].Processed = true;
                                _mainForm.ConversationManager.StartStrangerConversation(_mainForm, _callMeInfoes[_latestIndex].Tourid,
                                                                                            _callMeInfoes[_latestIndex].Source,
                                                                                            _callMeInfoes[_latestIndex].Nickname);
                            }
                            else
                            {
                                return 2;
                            }
                            _callMeInfoes[_latestIndex].Clear();
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    ClientLogger.WriteException(e);
                }
                // A slot still holding a complete record is kept, and _latestIndex moves on,
                // wrapping from the last slot to 0; with three slots it goes 0, 1, 2, 0.
                if (_callMeInfoes[_latestIndex].IsValid())
                {
                    if (_latestIndex == _callMeInfoes.Length - 1)
                    {
                        _latestIndex = 0;
                    }
                    else
                    {
                        _latestIndex++;
                    }
                }
                else
                {
                    // An incomplete record is wiped and rejected, and the outer catch logs it and
                    // returns 2.
                    _callMeInfoes[_latestIndex].Clear();
                    throw new ArgumentException("invalid parameters!", callMeParams);
                }
                result = 0;
            }
            catch (Exception e) { ClientLogger.WriteException(e);
            result = 2;}
            return result;
        }

        /// <summary>
        /// Returns the text between the first ':' and the first '@', so 'sip:123@host' gives '123'.
        /// With no ':' the text starts at index 0, and a missing '@' or an '@' before the ':' gives
        /// a negative length and throws ArgumentOutOfRangeException.
        /// </summary>
        public static string fetionID(string values)
        {
            int start = values.IndexOf(CallMeKeyword.Char.Colon) + 1;
            return values.Substring(start, values.IndexOf(CallMeKeyword.Char.Fetion) - start);
        }
    }
}
