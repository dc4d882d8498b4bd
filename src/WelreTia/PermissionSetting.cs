namespace WelreTia
{
    /// <summary>
    /// Permission part of the system settings. It holds no values of its own: the permission
    /// tables belong to the signed-in user (PermissionManager). One instance serves every
    /// SystemSetting.
    /// </summary>
    public class PermissionSetting
    {
        private static readonly PermissionSetting _instance = new PermissionSetting();

        private PermissionSetting()
        {
        }

        public static PermissionSetting Instance
        {
            get { return _instance; }
        }
    }
}
