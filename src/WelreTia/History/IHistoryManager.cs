using System;
using System.Collections.Generic;
using WelreTia;
using System.Collections;

namespace WelreTia.History
{
    /// <summary>
    /// Message history store. Paged loads return one page and the total count through msgCount, so
    /// a caller can work out the page count from MessagesPerPage. Example: 45 messages at 20 per
    /// page give 3 pages.
    /// </summary>
    public interface IHistoryManager : IDisposable
    {
        /// <summary>
        /// 记录历史消息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SaveMessage(IMessage msg);


        /// <summary>
        /// 删除与对象记录的历史消息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="players"></param>
        /// <returns></returns>
        bool DeleteMessage(MessageType type, params string[] players);

        /// <summary>
        /// 根据指定的MessageID删除消息  
        /// </summary>
        /// <param name="messageID"></param>
        /// <returns></returns>
        bool DeleteMessage(string messageID);

        /// <summary>
        /// 清除所有此类型的消息记录
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ClearMessage(MessageType type);

        /// <summary>
        /// 获取所有对象
        /// </summary>
        /// <returns></returns>
        IList<Player> LoadPlayer();

        /// <summary>
        /// 加载直通短信的Player
        /// </summary>
        /// <returns></returns>
        IList<Player> LoadDirectNotePlayer();

        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="oldPlayer"></param>
        /// <param name="newPlayer"></param>
        void UpdatePlayer(Player oldPlayer, Player newPlayer);



        /// <summary>
        /// page selects which slice of MessagesPerPage messages comes back; msgCount is the total
        /// for player and type.
        /// </summary>
        IList<TMessage> LoadMessages<TMessage>(Player player, MessageType type, int page, out int msgCount) where TMessage : IMessage;

        ///<summary>
        ///保存历史消息  根据消息自动新建对象
        ///</summary>
        bool SaveHistoryMessage(IMessage msg, ref List<Player> players);

        ///<summary>
        /// 指定对象指定类型的记录
        /// </summary>
        ///<param name="player"></param>
        ///<param name="type"></param>
        ///<returns></returns>
        IList<TMessage> LoadMessages<TMessage>(Player player, MessageType type) where TMessage : IMessage;


        ///<summary>
        ///获取指定类型的历史记录
        ///</summary>
        IList<TMessage> LoadMessages<TMessage>(MessageType type) where TMessage : IMessage;


        /// <summary>
        /// 获取特定类型的历史消息
        /// </summary>
        IList<TMessage> LoadMessages<TMessage>(MessageType type, int page, out int msgCount) where TMessage : IMessage;


        /// <summary>
        /// 获取指定类型和状态的历史消息
        /// </summary>
        IList<TMessage> LoadMessages<TMessage>(MessageType type, MessageStatus status) where TMessage : IMessage;


        /// <summary>
        ///获取指定Player是最近count条历史消息
        ///</summary>
        IList<TMessage> LoadRecentMessages<TMessage>(Player player, int count) where TMessage : IMessage;


        /// <summary>
        /// 获取Player对应的消息数目
        /// </summary>
        int LoadMessagesCount(Player player);
        /// <summary>
        /// 获取类型 对应的消息数目
        /// </summary>
        int LoadMessagesCount(MessageType type);


        /// <summary>
        /// 获取指定消息所在页的消息
        /// </summary>
        IList<TMessage> LoadMessages<TMessage>(IMessage message, out Player selectPlayer, out int currentPage, out int msgCount) where TMessage : IMessage;






        ///<summary>
        /// 搜索某一类型的信息
        /// </summary>
        IList<TMessage> SearchMessages<TMessage>(PlayerType playerType, string searchString, int page, out int msgCount) where TMessage : IMessage;


        /// <summary>
        /// 在消息类型中搜索
        /// </summary>
        IList<TMessage> SearchMessages<TMessage>(MessageType messageType, string searchString, int page, out int msgCount) where TMessage : IMessage;



        /// <summary>
        /// 搜索特定类型的消息
        /// </summary>
        IList<TMessage> SearchMessages<TMessage>(string uri, PlayerType type, string searchString, int page, out int msgCount) where TMessage : IMessage;


        /// <summary>
        /// Duplicate check, for use before saving a message.
        /// </summary>
        bool ExistMessage(IMessage msg);



        /// <summary>
        /// Existence check for a player, for use before updating or creating one.
        /// </summary>
        bool ExistPlayer(Player player);


        /// <summary>
        /// Page size used by all paged loads and searches.
        /// </summary>
        int MessagesPerPage { get; }

        /// <summary>
        /// 当前加载的Player
        /// </summary>
        Player CurrentPlayer { get; }

        /// <summary>
        /// 数据连接字符串
        /// </summary>
        string DataSourceString { get; }

        /// <summary>
        /// 数据库连接密码
        /// </summary>
        string Password { get; }

    }
}
