/*
 * An abstract Contact subclass whose constructors pass straight through to Contact and whose IsVip
 * is false unless a subclass overrides it again.
 */
namespace WelreTia
{
    /// <summary>
    /// 提供对飞信会话网络下的联系人的抽象，网络下联系人无彩信、彩铃服务，
    /// </summary>
    public abstract class FederationContact : Contact
    {
        protected FederationContact( User owner, string uri )
            : base( owner, uri )
        {
        }

        protected FederationContact( User owner, string uri, bool getInfo )
            : base( owner, uri, getInfo )
        {
        }

        public override bool IsVip
        {
            get { return false; }
        }
    }

}
