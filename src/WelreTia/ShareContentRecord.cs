
/*
 * A mutable record describing one shared file: where to download it, its file name, its file type,
 * and whether it went to more than one receiver. The constructor fills all four, and any of them
 * can be changed afterwards.
 */
namespace WelreTia
{
    public class ShareContentRecord
    {
        private string downloadUrl;

        public string DownloadUrl
        {
            get { return downloadUrl; }
            set { downloadUrl = value; }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private bool hasMultiReceivers;

        public bool HasMultiReceivers
        {
            get { return hasMultiReceivers; }
            set { hasMultiReceivers = value; }
        }

        private ShareContentFileType fileType;

        public ShareContentFileType FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }


        /// <summary>
        /// No argument is checked, so a null URL or file name is stored as given.
        /// </summary>
        public ShareContentRecord(string downloadUrl, string fileName, bool hasMultiReceivers, ShareContentFileType fileType)
        {
            this.downloadUrl = downloadUrl;
            this.fileName = fileName;
            this.hasMultiReceivers = hasMultiReceivers;
            this.fileType = fileType;
        }

    }
}
