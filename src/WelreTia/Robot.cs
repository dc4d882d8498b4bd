using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// A robot (service account) on the buddy list: a buddy whose URI is of the robot type. It is
    /// kept and saved with the buddies (the b element) and listed under ContactList.Robots.
    /// </summary>
    public class Robot : Buddy
    {
        public Robot(User owner, string uri) : base(owner, uri) { }
        public Robot(User owner, string uri, bool getInfo) : base(owner, uri, getInfo) { }

        public override ContactType Type
        {
            get { return ContactType.Robot; }
        }
    }
}
