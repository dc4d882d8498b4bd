/*
 * Exposes file-sharing upload addresses and size, count and retry limits as read-only properties.
 * Each getter reads its key from the shared SystemSetting on every access, so values follow later
 * changes to that setting. Most integer properties pass a fallback value along with the key; the
 * string properties and MaxShareContentSize pass none.
 */
namespace WelreTia
{
    public class FileShareSetting : PropertyDictionary
    {
        private SystemSetting _sysSetting;

        /// <summary>
        /// Only a reference is kept. The properties read from this SystemSetting and never from the
        /// dictionary inherited from PropertyDictionary.
        /// </summary>
        internal FileShareSetting(SystemSetting sysSetting)
        {
            _sysSetting = sysSetting;
        }

        ///<summary>
        /// 非中转时的文件上传地址
        /// </summary>       
        [ConfigCategory(ConfigCategory.System)]
        public string BlockUploadUri
        {
            get { return _sysSetting.GetPropertyValue<string>("upload-share-content"); }
        }

        /// <summary>
        /// 中转时的文件上传地址
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public string RelayUploadUri
        {
            get { return _sysSetting.GetPropertyValue<string>("relay-upload-share-content"); }
        }

        public string RecordFinishUri
        {
            get { return _sysSetting.GetPropertyValue<string>("RecordFinishUri"); }
        }

        ///<summary>
        /// 文件传输时最大文件的大小
        /// </summary>       
        [ConfigCategory(ConfigCategory.LocalFixed)]
        public int MaxShareContentSize
        {
            get { return _sysSetting.GetPropertyValue<int>("max-share-content-size"); }
        }

        /// <summary>
        /// 中转时文件的最大大小
        /// </summary>
        public int MaxRelaySize
        {
            // The fallback is int.MaxValue, 2147483647, the largest value an int can hold.
            get { return _sysSetting.GetPropertyValue<int>("MaxRelayShareContentSize", int.MaxValue); }
        }

        /// <summary>
        /// 中转上传http 需要 一次上传32768
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalFixed)]
        public int OnceUploadSize
        {
            // The fallback 32768 equals 32 × 1024.
            get { return _sysSetting.GetPropertyValue<int>("OnceUploadSize", 32768); }
        }

        /// <summary>
        /// 中转时每个块的大小
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalFixed)]
        public int EveryBlockSizeWhenRelay
        {
            // Same fallback as OnceUploadSize, 32768, stored under its own key.
            get { return _sysSetting.GetPropertyValue<int>("EveryBlockSizeWhenRelay", 32768); }
        }

        /// <summary>
        /// 非中转时每个块的大小
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalFixed)]
        public int EveryBlockSizeWhenBlock
        {
            // The fallback 128 * 1024 is 131072, four times the relay block fallback.
            get { return _sysSetting.GetPropertyValue<int>("EveryBlockSizeWhenBlock", 128 * 1024); }
        }

        ///<summary>
        /// 离线直传时最大文件的大小
        /// </summary>       
        [ConfigCategory(ConfigCategory.System)]
        public int MaxSizeWhenOffline
        {
            // The fallback 2097152 equals 2 × 1024 × 1024.
            get { return _sysSetting.GetPropertyValue<int>("offline-max-share-content-size", 2097152); }
        }

        ///<summary>
        /// 多人会话下允许传输的最大文件的大小
        /// </summary>       
        [ConfigCategory(ConfigCategory.System)]
        public int MaxSizeWhenMultiConversation
        {
            // Same 2097152 fallback as the offline limit, stored under a separate key.
            get { return _sysSetting.GetPropertyValue<int>("temp-group-max-share-content-size", 2097152); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string ForbiddenShareContentType
        {
            get { return _sysSetting.GetPropertyValue<string>("forbidden-share-content-type"); }
        }

        /// <summary>
        /// 中转时最多重试次数
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int RelayMaxTryTime
        {
            // The fallback is 300.
            get { return _sysSetting.GetPropertyValue<int>("RelayMaxTryTime", 300); }
        }

        /// <summary>
        /// 一次对话框最多传多少文件
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int MaxShareContentCountOnOneDialog
        {
            // The fallback is 5.
            get { return _sysSetting.GetPropertyValue<int>("MaxShareContentCountOnOneDialog", 5); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public int BlockWhenLessThan
        {
            // The fallback 2 * 1024 * 1024 is 2097152, the same figure as the offline and
            // multi-conversation fallbacks.
            get { return _sysSetting.GetPropertyValue<int>("BlockWhenLessThan", 2 * 1024 * 1024); }
        }
    }
}
