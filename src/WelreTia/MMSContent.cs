/*
 * Holds one part of an MMS message body as plain strings: type, charset, id, location and data.
 * These are set and read through properties, and a static check tells whether a part has all of
 * its required values.
 */
using System;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// MMS内部内容，标识：Root/Content/SubContent，Root/Content/PresentationContent。
    /// </summary>
    public class MMSContent
    {       
        #region member

        string _Type;

        string _Charset;
        
        string _ID;
        
        string _Location;
        
        string _Data;

        #endregion

        #region property

        public string Type
        {
            get
            {
                return _Type;
            }

            set
            {
                _Type = value;
            }
        }

        public string Charset
        {
            get
            {
                return _Charset;
            }

            set
            {
                _Charset = value;
            }
        }

        public string ID
        {
            get
            {
                return _ID;
            }

            set
            {
                _ID = value;
            }
        }

        /// <summary>
        /// Reads and writes _Location.
        /// </summary>
        public string Loaction
        {
            get
            {
                return _Location;
            }

            set
            {
                _Location = value;
            }
        }

        public string Data
        {
            get
            {
                return _Data;
            }

            set
            {
                _Data = value;
            }
        }

        #endregion 

        #region method

        /// <summary>
        /// Returns true only when Type, Data, ID and the location are all non-empty. Charset is not
        /// checked, and a null content gives false.
        /// </summary>
        public static bool Verify(MMSContent content)
        {
            if (content == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(content._Type) || 
                string.IsNullOrEmpty(content._Data) ||
                string.IsNullOrEmpty(content._ID) ||
                string.IsNullOrEmpty(content._Location))
            {
                return false;
            }             

            return true;
        }

        #endregion
    }
}
