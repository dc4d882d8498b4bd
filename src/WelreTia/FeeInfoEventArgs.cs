/*
 * Carries fee text in two parts, plus a version number, on top of the shared HTTP result fields.
 */
using System;

namespace WelreTia
{
    public class FeeInfoEventArgs : HttpAppEventArgs
    {
        /// <summary>
        /// Both text parts start empty rather than null.
        /// </summary>
        public FeeInfoEventArgs()
        {
            _text = string.Empty;
            _secondtext = string.Empty;
        }


        private string _text;
        /// <summary>
        /// 收费信息文本第一段
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        private string _secondtext;
        /// <summary>
        /// 收费信息文本第二段
        /// </summary>
        public string Secondtext
        {
            get
            {
                return _secondtext;
            }
            set
            {
                _secondtext = value;
            }
        }

        /// <summary>
        /// The constructor does not set this, so it reads 0, not -1, until a value is assigned; a
        /// reader cannot use it to tell a missing version from version 0.
        /// </summary>
        private int _version;
        /// <summary>
        /// 收费信息文本版本，-1表示没有数据
        /// </summary>
        public int Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
    }
}
