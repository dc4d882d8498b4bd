/*
 * Converts web and socket exceptions into numeric codes and decides whether a failed web call
 * should be retried. HandleWebException uses the HTTP status when the exception carries an
 * HttpWebResponse. Otherwise it maps WebExceptionStatus to 601–621, with 630 for anything
 * unlisted. HandleSocketException maps SocketError to 701–747, with 750 as its fallback. Both then
 * write "1" in front of the digits, so a three-digit code becomes a four-digit code starting with
 * 1. A null argument returns a fixed 1629 or 1750. IsRetryNeeded reads the same two sources, and
 * no method keeps state, so they can be called in any order.
 */
using System.Net;
namespace WelreTia
{
	public class ExceptionHandler
	{
		/// <summary>
		/// Composite format that writes its two arguments back to back with nothing between them;
		/// both converters pass "1" and the code, so 604 becomes the text "1604".
		/// </summary>
		private const string TwoIntString = "{0}{1}";


        /// <summary>
        /// Returns 1 followed by the HTTP status code when the server sent a response, so 404 gives
        /// 1404. When no HttpWebResponse is attached, it returns 1 followed by a 6xx code chosen
        /// from WebExceptionStatus.
        /// </summary>
        public static int HandleWebException(WebException wEx)
        {
            if (wEx == null)
            {
                // Null is returned already in final form, so it skips the prefixing step at the
                // end.
                return 1629;
            }

            // The as-cast yields null both when no response was received and when the response is
            // not HTTP; either case falls through to the status switch.
            HttpWebResponse response = wEx.Response as HttpWebResponse;
            // Fallback for a status code that cannot be read or a WebExceptionStatus not listed
            // below; after prefixing it comes out as 1630.
            int kw = 630;
            if (response != null)
            {
                // Any exception while reading StatusCode is swallowed, leaving kw at 630, so this
                // path reports 1630 instead of throwing.
                try
                {
                    kw = (int)response.StatusCode;
                    
                }
                catch
                {
                }
               
            }
            else
            {
                // Each listed status gets its own code from 601 to 621 in the order shown, so
                // Timeout gives 604 and then 1604. ProtocolError lands here only when there was no
                // HttpWebResponse to read a status from.
                switch (wEx.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        kw = 601;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        kw = 602;
                        break;
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        kw = 603;
                        break;
                    case WebExceptionStatus.Timeout:
                        kw = 604;
                        break;
                    case WebExceptionStatus.SecureChannelFailure:
                        kw = 605;
                        break;
                    case WebExceptionStatus.SendFailure:
                        kw = 606;
                        break;
                    case WebExceptionStatus.ConnectionClosed:
                        kw = 607;
                        break;
                    case WebExceptionStatus.KeepAliveFailure:
                        kw = 608;
                        break;
                    case WebExceptionStatus.MessageLengthLimitExceeded:
                        kw = 609;
                        break;
                    case WebExceptionStatus.Pending:
                        kw = 610;
                        break;
                    case WebExceptionStatus.PipelineFailure:
                        kw = 611;
                        break;
                    case WebExceptionStatus.ProtocolError:
                        kw = 612;
                        break;
                    case WebExceptionStatus.ReceiveFailure:
                        kw = 613;
                        break;
                    case WebExceptionStatus.RequestCanceled:
                        kw = 614;
                        break;
                    case WebExceptionStatus.RequestProhibitedByCachePolicy:
                        kw = 615;
                        break;
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        kw = 616;
                        break;
                    case WebExceptionStatus.ServerProtocolViolation:
                        kw = 617;
                        break;
                    case WebExceptionStatus.TrustFailure:
                        kw = 618;
                        break;
                    case WebExceptionStatus.UnknownError:
                        kw = 619;
                        break;
                    case WebExceptionStatus.Success:
                        kw = 620;
                        break;
                    case WebExceptionStatus.CacheEntryNotFound:
                        kw = 621;
                        break;
                }
            }

            // Prefixes "1" and parses the text back, so kw 612 becomes "1612" and then 1612. The
            // boolean result is ignored, and int.TryParse would set kw to 0 if the joined text
            // were not a valid int.
            int.TryParse(string.Format(TwoIntString, "1", kw.ToString()), out kw);
            return kw;
        }

        /// <summary>
        /// Uses the same inputs as HandleWebException. Any HTTP status from 400 to 505 inclusive
        /// asks for a retry when a response exists; otherwise only the exception statuses listed
        /// below do. Null gives false.
        /// </summary>
        public static bool IsRetryNeeded(WebException wEx)
        {
            if (wEx == null)
            {
                return false;
            }

            bool retryNeeded = false;

            HttpWebResponse response = wEx.Response as HttpWebResponse;
            if (response != null)
            {
                // This read has no try/catch, so an exception from StatusCode reaches the caller.
                // For example, 503 gives true, while 399 or 511 gives false.
                int status = (int )response.StatusCode;

                //服务器端返回http错误码, 则重试
                retryNeeded = status >= 400 && status <= 505;
            }
            else
            {
                // Name resolution, send, receive, closed connection, secure channel, keep-alive,
                // Success, timeout and proxy name resolution statuses ask for a retry. Every other
                // status, including ProtocolError and RequestCanceled, gives false.
                switch (wEx.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.SendFailure:
                    case WebExceptionStatus.ConnectionClosed:
                    case WebExceptionStatus.SecureChannelFailure:
                    case WebExceptionStatus.KeepAliveFailure:
                    case WebExceptionStatus.Success:
                    case WebExceptionStatus.Timeout:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        retryNeeded = true;
                        break;
                    default:
                        retryNeeded = false;
                        break;
                }
            }

            return retryNeeded;
        }

        /// <summary>
        /// Maps SocketErrorCode to 701–747 in the order of the cases, then prefixes "1", so
        /// ConnectionRefused gives 707 and then 1707. Codes not listed stay 750 and become 1750.
        /// </summary>
        public static int HandleSocketException(System.Net.Sockets.SocketException sEx)
        {
            if (sEx == null)
            {
                // Null returns 1750 directly, the same value an unlisted SocketError produces
                // after prefixing, so the result alone cannot tell these two cases apart.
                return 1750;
            }


            int kw = 750;
            switch (sEx.SocketErrorCode)
            {
                case System.Net.Sockets.SocketError.AccessDenied:
                    kw = 701;
                    break;
                case System.Net.Sockets.SocketError.AddressAlreadyInUse:
                    kw = 702;
                    break;
                case System.Net.Sockets.SocketError.AddressFamilyNotSupported:
                    kw = 703;
                    break;
                case System.Net.Sockets.SocketError.AddressNotAvailable:
                    kw = 704;
                    break;
                case System.Net.Sockets.SocketError.AlreadyInProgress:
                    kw = 705;
                    break;
                case System.Net.Sockets.SocketError.ConnectionAborted:
                    kw = 706;
                    break;
                case System.Net.Sockets.SocketError.ConnectionRefused:
                    kw = 707;
                    break;
                case System.Net.Sockets.SocketError.ConnectionReset:
                    kw = 708;
                    break;
                case System.Net.Sockets.SocketError.DestinationAddressRequired:
                    kw = 709;
                    break;
                case System.Net.Sockets.SocketError.Disconnecting:
                    kw = 710;
                    break;
                case System.Net.Sockets.SocketError.Fault:
                    kw = 711;
                    break;
                case System.Net.Sockets.SocketError.HostDown:
                    kw = 712;
                    break;
                case System.Net.Sockets.SocketError.HostNotFound:
                    kw = 713;
                    break;
                case System.Net.Sockets.SocketError.HostUnreachable:
                    kw = 714;
                    break;
                case System.Net.Sockets.SocketError.InProgress:
                    kw = 715;
                    break;
                case System.Net.Sockets.SocketError.Interrupted:
                    kw = 716;
                    break;
                case System.Net.Sockets.SocketError.InvalidArgument:
                    kw = 717;
                    break;
                case System.Net.Sockets.SocketError.IOPending:
                    kw = 718;
                    break;
                case System.Net.Sockets.SocketError.IsConnected:
                    kw = 719;
                    break;
                case System.Net.Sockets.SocketError.MessageSize:
                    kw = 720;
                    break;
                case System.Net.Sockets.SocketError.NetworkDown:
                    kw = 721;
                    break;
                case System.Net.Sockets.SocketError.NetworkReset:
                    kw = 722;
                    break;
                case System.Net.Sockets.SocketError.NetworkUnreachable:
                    kw = 723;
                    break;
                case System.Net.Sockets.SocketError.NoBufferSpaceAvailable:
                    kw = 724;
                    break;
                case System.Net.Sockets.SocketError.NoData:
                    kw = 725;
                    break;
                case System.Net.Sockets.SocketError.NoRecovery:
                    kw = 726;
                    break;
                case System.Net.Sockets.SocketError.NotConnected:
                    kw = 727;
                    break;
                case System.Net.Sockets.SocketError.NotInitialized:
                    kw = 728;
                    break;
                case System.Net.Sockets.SocketError.NotSocket:
                    kw = 729;
                    break;
                case System.Net.Sockets.SocketError.OperationAborted:
                    kw = 730;
                    break;
                case System.Net.Sockets.SocketError.OperationNotSupported:
                    kw = 731;
                    break;
                case System.Net.Sockets.SocketError.ProcessLimit:
                    kw = 732;
                    break;
                case System.Net.Sockets.SocketError.ProtocolFamilyNotSupported:
                    kw = 733;
                    break;
                case System.Net.Sockets.SocketError.ProtocolNotSupported:
                    kw = 734;
                    break;
                case System.Net.Sockets.SocketError.ProtocolOption:
                    kw = 735;
                    break;
                case System.Net.Sockets.SocketError.ProtocolType:
                    kw = 736;
                    break;
                case System.Net.Sockets.SocketError.Shutdown:
                    kw = 737;
                    break;
                case System.Net.Sockets.SocketError.SocketError:
                    kw = 738;
                    break;
                case System.Net.Sockets.SocketError.SocketNotSupported:
                    kw = 739;
                    break;
                case System.Net.Sockets.SocketError.Success:
                    kw = 740;
                    break;
                case System.Net.Sockets.SocketError.SystemNotReady:
                    kw = 741;
                    break;
                case System.Net.Sockets.SocketError.TimedOut:
                    kw = 742;
                    break;
                case System.Net.Sockets.SocketError.TooManyOpenSockets:
                    kw = 743;
                    break;
                case System.Net.Sockets.SocketError.TryAgain:
                    kw = 744;
                    break;
                case System.Net.Sockets.SocketError.TypeNotFound:
                    kw = 745;
                    break;
                case System.Net.Sockets.SocketError.VersionNotSupported:
                    kw = 746;
                    break;
                case System.Net.Sockets.SocketError.WouldBlock:
                    kw = 747;
                    break;

            }

            // Same prefixing as in HandleWebException. Here kw is only ever one of 701–750, so the
            // joined text is a four-digit number and the parse succeeds.
            int.TryParse(string.Format(TwoIntString, "1", kw.ToString()), out kw);
            return kw;
        }
	}
}
