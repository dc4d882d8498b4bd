/*
 * Declares the channel contract. An IChannel is loaded from a URI and an argument string and
 * exposes a control. IChannelManager owns the ChannelItemCollection, builds channels for items,
 * and raises events for channel lists and logos.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    public interface IChannel
    {        
        //首次加载
        bool Load(string strUri, string args);
        Control ChannelControl { get; }
        void Reset();
    }
    public interface IChannelManager
    {
        ChannelItemCollection Items { get; }
        /// <summary>
        /// 通道创建
        /// </summary>
        IChannel CreateChannel(ChannelItem oi);
        void GetChannelsFromServer();

        event EventHandler OnChannelRetrived;

        event EventHandler OnChannelLogoUpdated;
    }
}
