namespace WelreTia
{
    /// <summary>
    /// 验证码类型，可用于搜索与添加好友
    /// </summary>
    public enum CertificateTypeEnum
    {
        /// <summary>
        /// These values are stored as numbers, so the existing numbers must not be renumbered.
        /// </summary>
        GeneralPic = 0,
        GeneralSms = 1,
        UserPic = 2,
        Sms = 3,
        PicSms = 4,
        // The names the verification window uses.
        Picture = GeneralPic,
        PictureAndSms = PicSms,
        GPS = GeneralSms,
        NoencodemobileNoencodepc = 5
    }
}
