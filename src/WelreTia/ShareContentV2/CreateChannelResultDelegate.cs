/*
 * Callback with a channel creation result, carrying an exception on failure.
 */
using System;
using Zenmevio.Client;

namespace WelreTia.ShareContentV2
{
    public delegate void CreateChannelResultDelegate(ShareContentType channelType, IDataChannel channel, bool successed, Exception failedEx);
}
