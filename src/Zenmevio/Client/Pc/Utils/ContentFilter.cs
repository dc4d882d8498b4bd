using System;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.Utils
{
    /// <summary>
    /// Checks text the user chooses for things the service keeps for itself: a nickname may not
    /// be the name that the client shows for a guest (the same rule as the profile page).
    /// </summary>
    public class ContentFilter
    {
        private static readonly ContentFilter _instance = new ContentFilter();

        public static ContentFilter Instance
        {
            get { return _instance; }
        }

        public bool IsValidNickName(string nickName)
        {
            if (string.IsNullOrEmpty(nickName))
            {
                return false;
            }
            return !string.Equals(nickName.Trim(), StringTable.PersonalInfo.NicknameGuest, StringComparison.OrdinalIgnoreCase);
        }
    }
}
