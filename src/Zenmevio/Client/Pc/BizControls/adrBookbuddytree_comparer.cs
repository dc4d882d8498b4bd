/*
 * Orders tree items by the address-book contacts in their context, using the contact's own
 * CompareTo.
 */
using System;
using System.Collections.Generic;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    public class adrBookbuddytree_comparer:
        IComparer<tree_widget.item_type>
    {

        #region IComparer<tree_widget.item_type> Members

        public int Compare(tree_widget.item_type x, tree_widget.item_type y)
        {
            if ((x.context is AddressBookContact) && (y.context is AddressBookContact))
            {
                AddressBookContact c1 = (AddressBookContact)x.context;
                AddressBookContact c2 = (AddressBookContact)y.context;

                return c1.CompareTo((object)c2);
            }

            // Any pair in which either context is not a contact counts as equal.
            return 0;
        }

        #endregion
    }
}
