/*
 * Reports a finished custom-emotion package import: the source file, a list of per-item errors as
 * string arrays, and how many items succeeded.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class CustomEmotionPackageCompleteEventArgs : EventArgs
    {
        private string _srcFile;

        private IList<string[]> _errorList;

        private int _successCount;

        /// <summary>
        /// The error list is kept by reference, unchecked, so it is null whenever the caller passes
        /// null.
        /// </summary>
        public CustomEmotionPackageCompleteEventArgs(string srcFile,IList<string[]> errorList,int successCount)
        {
            _srcFile = srcFile;
            _errorList = errorList;
            _successCount = successCount;
        }

        public string SrcFile
        {
            get { return _srcFile; }
        }

        public int SuccessCount
        {
            get { return _successCount; }
        }

        public IList<string[]> ErrorList
        {
            get { return _errorList; }
        }
    }
}
