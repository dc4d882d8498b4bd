/*
 * Maps a ConnectionState value to a fixed Chinese display string, one per listed state, through a
 * single static switch that keeps no shared state.
 */
using System;
using Zenmevio.Client.Base;

namespace Zenmevio.Client.CommLayer.Common
{
    internal static class Tools
    {
        public static String GetConnectionStateString( ConnectionState state )
        {
            switch ( state )
            {
                case ConnectionState.Close:
                    return "未建立连接";
                case ConnectionState.Connecting:
                    return "正在连接...";
                case ConnectionState.Disconnecting:
                    return "正在断开...";
                case ConnectionState.Disconnected:
                    return "已断开";
                case ConnectionState.Connected:
                    return "已连接";
                // Any value outside the five listed cases, such as an integer cast to
                // ConnectionState, yields an empty string instead of throwing.
                default:
                    return "";
            }
        }
    }
}
