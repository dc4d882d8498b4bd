using System.Drawing;
using Zenmevio.Common;

namespace Zenmevio.Client
{
    /// <summary>
    /// IISIS客户端管理器配置信息的持久化服务接口 
    /// </summary>
    public interface IPersistentManager
    {
        /// <summary>
        /// 当前用户的临时文件夹全路径(包含最后的目录分隔符"\")
        /// </summary>
        string TempDir { get; }
        /// <summary>
        /// 当前用户的存放头像信息的文件夹全路径(包含最后的目录分隔符"\")
        /// </summary>
        string BaseDirForPortrait { get; }
        /// <summary>
        /// 当前用户的存放自己使用过的头像信息的文件夹全路径(包含最后的目录分隔符"\")
        /// </summary>
        string BaseDirForMyUsedPortrait { get; }
        /// <summary>
        /// 获取当前用户存放群组头像的缓存文件夹全路径(包含最后的目录分隔符"\")
        /// </summary>
        string BaseDirForGroupPortrait { get; }
        /// <summary>
        /// 当前用户的存放聊天信息的文件夹全路径(包含最后的目录分隔符"\")
        /// </summary>
        string BaseDirForHistory { get; set; }
        /// <summary>
        /// 用户占用的文件路径，通路信息等存放的配置信息 (zenmevio)
        /// </summary>
        string BaseDirForZenmevio { get; }

        /// <summary>
        /// 用户占用的文件路径，通路信息等存放的配置信息 (openfetion)
        /// </summary>
        string BaseDirForWindows { get; }
        /// <summary>
        /// 当前用户的账户(手机号或IddTel)
        /// </summary>
        string UserId { get; }
        /// <summary>
        /// 当前用户的存放最新头像的文件夹全路径(包含最后的目录分隔符"\")
        /// </summary>
        string BaseDirForCurrentPortrait { get; }


        #region 信息一致性部分实现接口
        /// <summary>
        /// 将本地配置文件中出现的对应于oldFetion的数据转换到对应于fetionId的数据
        /// 注意此方法应该在LoadById方法前被调用，在调用完LoadById方法之后调用将导致数据出错
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="internalID"></param>
        void TransferToInternalID(long sid, string internalID);
        /// <summary>
        /// 从本地存储中获取指定的飞信号相关的对象配置(应该和Del搭配调用才有意义)
        /// </summary>
        /// <param name="userId"></param>
        void LoadById(string userId);
        /// <summary>
        /// 从本地存储中删除所有指定的飞信号相关的对象配置信息
        /// </summary>
        /// <param name="userId"></param>
        void DelById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象权限
        /// </summary>
        /// <param name="userId"></param>
        void DelPermissionById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象个人信息
        /// </summary>
        /// <param name="userId"></param>
        void DelUserInfoById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象其他系统配置信息
        /// </summary>
        /// <param name="userId"></param>
        void DelUserCfgById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象好友信息
        /// </summary>
        /// <param name="userId"></param>
        void DelContactsInfoById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象聊天历史信息
        /// </summary>
        /// <param name="userId"></param>
        void DelChatHistoryById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象使用过的头像信息
        /// </summary>
        /// <param name="userId"></param>
        void DelPortraitsById(string userId);
        /// <summary>
        /// 从本地存储中删除指定的飞信号相关的对象使用过的插件配置信息
        /// </summary>
        /// <param name="userId"></param>
        void DelPluginsCfgById(string userId);
        #endregion

        #region Zenmevio.Client.Pc全局配置
        /// <summary>
        /// 保存所有帐户公共的设置
        /// </summary>
        /// <param name="save"></param>
        void SaveSystemConfig(PersistentDelegate save);
        /// <summary>
        /// 加载所有帐户公共的设置
        /// </summary>
        /// <param name="load"></param>
        void LoadSystemConfig(PersistentDelegate load);

        /// <summary>
        /// 加载所有的登录历史记录
        /// </summary>
        /// <param name="load"></param>
        void LoadAccountsData(PersistentDelegate load);
        /// <summary>
        /// 保存所有的登录历史记录
        /// </summary>
        /// <param name="save"></param>
        void SaveLocalAccountsData(PersistentDelegate save);
        #endregion

        #region Zenmevio.Client.Pc用户配置
        /// <summary>
        /// 加载当前帐户到Windows的一些设置(与此ImpsClientMgr实例没什么关系)
        /// </summary>
        /// <param name="load"></param>
        void LoadWindowsUserCfg(PersistentDelegate load);

        /// <summary>
        /// 保存当前帐户到Windows的一些设置(与此ImpsClientMgr实例没什么关系)
        /// </summary>
        /// <param name="save"></param>
        void SaveWindowsUserCfg(PersistentDelegate save);

        /// <summary>
        /// 保存当前帐户的一些设置如是否自动登录
        /// </summary>
        void SaveZenmevioUserConfig(PersistentDelegate save);
        /// <summary>
        /// 加载当前帐户的一些设置如是否自动登录
        /// </summary>
        void LoadZenmevioUserConfig(PersistentDelegate load);

        /// <summary>
        /// 保存当前帐户的地址簿(个人信息相关,注意相对于UserId)
        /// </summary>
        void SaveUserInfo(PersistentDelegate save);
        /// <summary>
        /// 加载当前帐户的地址簿(个人信息相关,注意相对于UserId)
        /// </summary>
        void LoadUserInfo(PersistentDelegate load);

        /// <summary>
        /// Like the documented pairs above, each Save and Load pair hands a PersistentDelegate one
        /// XmlNode section. The delegate writes into that section on save and reads from it on
        /// load.
        /// </summary>
        void SaveContacts(PersistentDelegate save);
        void LoadContacts(PersistentDelegate load);

        void SaveRecentBuddies(PersistentDelegate save);
        void LoadRecentBuddies(PersistentDelegate load);

        void LoadPermissions(PersistentDelegate load);
        void SavePermissions(PersistentDelegate save);

        void SaveScheduleSmses(PersistentDelegate save);
        void LoadScheduleSmses(PersistentDelegate load);


        void SaveAddressBookData(PersistentDelegate save);
        void LoadAddressBookData(PersistentDelegate load);
        void SavePhonebookData(PersistentDelegate save);
        void LoadPhonebookData(PersistentDelegate load);

        void LoadSubscribedServiceInfos(PersistentDelegate load);
        void SaveSubscribedServiceInfos(PersistentDelegate save);

        /// <summary>
        /// pluginName selects the data. Save and Load must use the same name to reach the same
        /// data.
        /// </summary>
        void SavePluginData(string pluginName, PersistentDelegate save);
        void LoadPluginData(string pluginName, PersistentDelegate load);

        /// <summary>
        /// 只有编辑好自己的头像并终保保存后才会调用这个接口保存头像
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="portrait"></param>
        /// <param name="crc"></param>
        /// <returns></returns>
        bool SavePortrait (IicUri uri, Image portrait, int crc);
        /// <summary>
        /// 只用于获取自己头像的CRC，头像本身的获取流程见接口定义
        /// </summary>
        Image LoadPortrait(IicUri uri, out int crc);

        /// <summary>
        /// 根据飞信ID获取头像数据
        /// </summary>
        Image LoadPortrait (string internalID, out int crc);
        #endregion

        #region 个人群组配置部分实现接口
        /// <summary>
        /// Categories and groups have separate pairs, and each Load reads only what its matching
        /// Save wrote.
        /// </summary>
        void LoadPersonalGroupCategorys(PersistentDelegate load);
        void SavePersonalGroupCategorys(PersistentDelegate save);
        void LoadPersonalGroups(PersistentDelegate load);
        void SavePersonalGroups(PersistentDelegate save);
        #endregion

        #region 批量分享接口
        /// <summary>
        /// Takes the content and a target path directly instead of going through a
        /// PersistentDelegate.
        /// </summary>
        void SaveSoldetiaData(string info, string filePath);
        #endregion
    }
}
