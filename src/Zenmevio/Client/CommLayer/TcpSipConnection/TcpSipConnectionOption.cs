/*
 * Carries the settings for a TCP SIP connection, namely a server URI setting fixed at construction
 * and exposed read-only.
 */
using System;

using Zenmevio.Client.CommLayer.Common;
using WelreTia;


namespace Zenmevio.Client.CommLayer.TcpSipConnection
{
    /// <summary>
    /// Tcp渠道设置
    /// </summary>
    [Serializable]
	internal sealed class TcpSipConnectionOption : SipConnectionOption
	{
        /// <summary>
        /// Set only by the one-argument constructor, so an option built with the parameterless
        /// constructor reports null from UriSetting.
        /// </summary>
        private readonly ServerUriSetting _uriSetting;


        /// <summary>
        /// 建立TcpSip Connection渠道时的各项设置
        /// </summary>
        public TcpSipConnectionOption()
            :base()
        {
        }

        /// <summary>
        /// Tcp方式连接服务器地址及连接超时时间(毫秒)
        /// </summary>
        public ServerUriSetting UriSetting
        {
            get { return _uriSetting; }
        }

        /// <summary>
        /// 即建即用方式
        /// </summary>
        public TcpSipConnectionOption(ServerUriSetting uriSetting)
            :base()
        {
            _uriSetting = uriSetting;
        }
	}
}
