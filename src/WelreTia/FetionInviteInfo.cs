/*
 * Value struct holding an invite target string, its invite type and a boolean.
 */
using WelreTia;

namespace WelreTia
{
    public struct FetionInviteInfo
    {
        public string strTarget;
        public FetionInviteType TargetType;
        public bool blnValidate;
    }
}
