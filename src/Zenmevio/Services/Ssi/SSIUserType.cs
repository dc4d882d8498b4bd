/*
 * Kinds of sign-in, stored by name in serialized data, so renaming a member breaks decoding.
 */
namespace Zenmevio.Services.Ssi
{
    /// <summary>
    /// ssi默认用户类型枚举
    /// </summary>
    public enum SSIUserType
    {
        None,//无类型
        WebUser,//web类型
        AppUser,//app类型
        WapUser//wap类型
    }
}
