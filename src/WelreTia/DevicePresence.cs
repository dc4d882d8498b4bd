/*
 * Groups device capability descriptions as nested classes; the SMS class reduces three per-channel
 * flags to a single 'Y', 'U' or 'N'.
 */
namespace WelreTia
{
    public class DevicePresence
    {
        public class CapabilityOfSms
        {
            #region 属性

            private char _capOfTsms;

            private char _capOfEsms;

            private char _capOfWbsms;

            /// <summary>
            /// 用户终端设备是否具有短消息的功能
            /// </summary>
            public char Sms
            {
                get
                {
                    // 'Y' on any channel wins, then 'U' on any channel, else 'N'. For example 'N',
                    // 'U', 'N' gives 'U'. A field still at its default '\0' counts as neither.
                    if (_capOfEsms == 'Y' || _capOfTsms == 'Y' || _capOfWbsms == 'Y')
                    {
                        return 'Y';
                    }
                    if (_capOfEsms == 'U' || _capOfTsms == 'U' || _capOfWbsms == 'U')
                    {
                        return 'U';
                    }
                    return 'N';
                }
            }

            #endregion
        }

        public class CapabilityOfCamera
        {

            #region 属性

            private int _zoom;

            private int _pixels;

            #endregion

        }

    }
}
