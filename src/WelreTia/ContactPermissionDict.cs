/*
 * Specializes PermissionDict for one contact by sending each parsed point to the manager's
 * contact-specific calculation.
 */
namespace WelreTia
{
    public class ContactPermissionDict : PermissionDict
    {
        readonly Contact _ownerContact;

        public Contact OwnerContact
        {
            get { return _ownerContact; }
        }

        public ContactPermissionDict(Contact contact)
        {
            _ownerContact = contact;
        }
        /// <summary>
        /// UpdateValues calls this after it stores each point's number; the manager receives the
        /// owning contact with the point.
        /// </summary>
        protected override void CalcFinalPointValue(PermissionPointValue ppv, PermissionManager manager)
        {
            manager.CalcContactFinalPointValue(OwnerContact, ppv);
        }
    }

}
