/*
 * Join validation modes; AllRejct is 2 and NeedValidate 3, so value order differs from declaration
 * order.
 */
namespace WelreTia
{
    public enum PersonalGroupValidateType
    {
        AllAgree = 1,
        NeedValidate = 3,
        AllRejct = 2,
        // Names the group pages use.
        AllReject = AllRejct,
        NoNeedValidate = AllAgree,
        NeedApprove = NeedValidate,
        ValidateNeeded = NeedValidate
    }    
}
