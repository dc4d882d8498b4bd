using WelreTia;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The context of one recipient in the SMS window's list: the contact (a buddy or an address
    /// book entry) and the mobile number the message goes to.
    /// </summary>
    public class ItemContactWithNo
    {
        private readonly Contact _contact;
        private readonly string _mobileNo;

        public ItemContactWithNo(Contact contact, string mobileNo)
        {
            _contact = contact;
            _mobileNo = mobileNo;
        }

        public Contact ItemContact
        {
            get { return _contact; }
        }

        public string ItemString
        {
            get { return _mobileNo; }
        }
    }
}
