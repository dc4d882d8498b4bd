using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    //点击添加子节点时触发则历史记录树中添加对应的子节点
    public delegate void AddChildNodeEventHandler();

    //关闭聊天记录打开的窗体
    public delegate void CloseControlEventHandler();

    /// <summary>
    /// The numbers are explicit, so stored values stay valid if members are reordered.
    /// </summary>
    public enum ExportContext
    {
        /// <summary>
        /// 全部记录
        /// </summary>
        All = 0,

        /// <summary>
        /// 指定日期记录
        /// </summary>
        Part = 1
    }

    // 导出聊天记录
    public delegate void ExportHistoryEventHandler(TreeNode tnNode);

    // 复制消息记录
    public delegate void CopyHistoryRecordEventHandler(string str);

    /// <summary>
    /// 导入导出类型
    /// </summary>
    public enum ExportType
    {
        //导出到数据库文件
        Database = 0,
        // 导出成纯文本       
        Text = 1
    }

    /// <summary>
    /// 刷新历史消息记录事件 (在日历控件点击月份向前滚动或者db操作数据量过大时,需要做刷新操作,这些操作都会通知历史记录浏览UI控件组)
    /// </summary>
    public delegate void RefreshHistoryEventHandler();


    //删除聊天记录
    public delegate void DeleteHistoryEventHandler(TreeNode tnNode);

    //刷新聊天记录数
    public delegate void RefreshHistoryRecordEventHandler();

    //前进或后退按钮的状态
    public enum IEStage
    {
        /// <summary>
        /// 导出选择类型
        /// </summary>
        ExportSelectType = 1,

        /// <summary>
        /// 导出选择范围
        /// </summary>
        ExportSelectContext = 2,

        /// <summary>
        /// 导出选择联系人
        /// </summary>
        ExportSelectContact = 3,

        /// <summary>
        /// 导出选择文件夹
        /// </summary>
        ExportSelectFolder = 4,

        /// <summary>
        /// 导出窗体
        /// </summary>
        ExportForm = 5,

        /// <summary>
        /// 导出设置的最后阶段（目录选择页）：导出开始之前，参数还可以改变
        /// </summary>
        PrintPageSetting = ExportSelectFolder,

        /// <summary>
        /// 导入选择文件
        /// </summary>
        ImportSelectFile = 10,

        /// <summary>
        /// 导入窗体
        /// </summary>
        ImportForm = 11
        
    }
}
