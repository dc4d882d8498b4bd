using Zenmevio.Common.Permission;

namespace WelreTia
{
    /// <summary>
    /// One point of the permission table (presence, phone, birthday, …), named by its
    /// PermissionPointName.
    /// </summary>
    public class PermissionPoint
    {
        private readonly PermissionPointName _pointName;

        public PermissionPoint(PermissionPointName pointName)
        {
            _pointName = pointName;
        }

        public PermissionPointName PointName
        {
            get { return _pointName; }
        }
    }
}
