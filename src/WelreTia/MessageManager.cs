/*
 * Decides, for each incoming message, whether the UI should start a new line or merge it into the
 * line above. It remembers the previous message's sender and time, and it has a flag that forces
 * the next message onto a new line.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 消息管理器，该类提供与消息处理相关的功能
    /// </summary>
    public class MessageManager
    {
        /// <summary>
        /// 初始化消息管理器
        /// </summary>
        /// <param name="dialog">管理器归属的会话</param>
        public MessageManager( Dialog dialog )
        {
            _dialog = dialog;
        }

        /// <summary>
        /// 判断接收到的消息是否需要传给UI层单独或者合并显示在一行
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <returns>true as first</returns>
        public bool IsMessageNewLine( Message msg )
        {
            // Defaults to a new line. Only a same-sender message inside the configured interval
            // clears it.
            bool result = true;

            lock ( this )
            {
                try
                {
                    //创建会话之后的第一句话
                    if ( _nextNewLine )
                    {
                        result = true;
                        _nextNewLine = false;
                    }
                    //不是第一句话
                    else
                    {
                        //与上一条消息是同一个发送者
                        if ( msg.FromUri == _lastUri )
                        {
                            //在设置的时间间隔内
                            if ( ( msg.Time.Subtract( _lastTime ) ).TotalSeconds < _dialog.Owner.Configuration.UserSetting.ConversationSetting.NewLineInterval )
                            {
                                result = false;
                            }
                        }
                    }
                    // 更新状态
                    _lastUri = msg.FromUri;
                    _lastTime = msg.Time;
                    return result;
                }
                catch
                {
                    // An exception returns false and skips the state update, so the previous
                    // sender and time stay as they were.
                    return false;
                }
            }
        }

        /// <summary>
        /// 设置下一条消息需要新行显示
        /// </summary>
        public void SetNextNewLine()
        {
            // Not taken under the lock, unlike IsMessageNewLine. The flag is consumed by the next
            // message that is checked.
            _nextNewLine = true;
        }

        private Dialog _dialog;

        private string _lastUri;
        /// <summary>
        /// Not read for the first message, because _nextNewLine starts as true and forces a new
        /// line.
        /// </summary>
        private DateTime _lastTime = DateTime.Now;

        private bool _nextNewLine = true;
    }
}
