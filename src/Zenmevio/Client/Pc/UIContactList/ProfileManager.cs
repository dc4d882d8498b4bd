/*
 * Supplies the navigation categories for a contact's profile view and builds the page control for
 * a chosen entry. Categories checks the current user's status, then builds and caches a single
 * category of five entries. Each entry pairs a key and caption with a control type.
 * CreateProfileControl takes one of those entries and constructs its control type by reflection,
 * using the window and contact held since construction. It then loads the control and places it at
 * the origin.
 */
using System;

using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.UIContactList
{
	public class ProfileManager : IProfileManager
	{
		/// <summary>
		/// Filled on the first Categories read made while the user is online or offline, then
		/// returned unchanged on later reads.
		/// </summary>
		private ProfileNavCategory[] _categories;

		public delegate void StarConfirmHandler();

		private IFrameworkWindow _frameworkWnd;
		/// <summary>
		/// Contact whose profile is shown; handed to each page control that offers a (window,
		/// contact) constructor.
		/// </summary>
		private Contact _contact;
		
		public ProfileManager(IFrameworkWindow framework,  Contact contact)
		{
			_frameworkWnd = framework;
			_contact = contact;
		}

		public ProfileNavCategory[] Categories
		{
			get
			{
				// The status test runs before the cache check, so even a cached array is withheld
				// and null returned while the user is in any other status.
				if (_frameworkWnd.AccountManager.CurrentUser.Status != UserAccountStatus.Online &&
				_frameworkWnd.AccountManager.CurrentUser.Status != UserAccountStatus.Offline)
				{
					return null;
				}
				if (_categories != null)
				{
					return _categories;
				}

					_categories = new ProfileNavCategory[1];

					// The category keeps this array reference, so items filled in after its
					// construction still appear in it.
					ProfileNavItem[] items = new ProfileNavItem[5];
					_categories[0] = new ProfileNavCategory(StringTable.ContactProfile.Detail, items);
					items[0] = new ProfileNavItem(this, StringTable.ContactProfile.KeyBasic,
					StringTable.ContactProfile.Basic, typeof(BasicProfilieControl));
					items[1] = new ProfileNavItem(this, StringTable.ContactProfile.KeyExtend,
					StringTable.ContactProfile.Extend, typeof(ExtendInfoControl));
					items[2] = new ProfileNavItem(this, StringTable.ContactProfile.KeyPermissionSettring,
					StringTable.ContactProfile.PermissionSetting, typeof(PermissionControl));
					items[3] = new ProfileNavItem(this, StringTable.ContactProfile.KeyRobot,
					StringTable.ContactProfile.Robot, typeof(RobotBasicProfilieControl));
                    items[4] = new ProfileNavItem(this, StringTable.ContactProfile.KeyAddressBook,
                    StringTable.ContactProfile.AddressBook, typeof(AddressBookInfoControl));

				return _categories;
			}
		}

		public IProfileControl CreateProfileControl(ProfileNavItem oi)
		{
			// Looks for a public constructor taking exactly the framework window and contact; if
			// the type has none, its public parameterless constructor is used instead.
			ConstructorInfo ctorInfo = (oi.ControlType).GetConstructor(
				new Type[] { typeof(IFrameworkWindow), typeof(Contact) });
			IProfileControl ctrl;
			if (ctorInfo == null)
			{
                ctrl = (IProfileControl)Activator.CreateInstance(oi.ControlType);
			}
			else {
				ctrl = (IProfileControl)ctorInfo.Invoke(new object[] { 
				_frameworkWnd, _contact });
			}
			ctrl.ControlLoad();
			ctrl.UpdateData(false);
			// Every page is pinned to its parent's top-left corner, made transparent and shown, so
			// each new page occupies the same spot.
			Control ctll = ctrl.Control;
			ctll.Location = new Point(0, 0);
			ctll.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			ctll.BackColor = System.Drawing.Color.Transparent;
			ctll.Visible = true;
			return ctrl;
		}

		private void buildCategory()
		{
			User current = _frameworkWnd.AccountManager.CurrentUser;
			UserAccountStatus status = current == null ? UserAccountStatus.None : current.Status;
			if (status != UserAccountStatus.Online)
			{
				return;
			}

			_categories = new ProfileNavCategory[1];
			ProfileNavItem[] items = new ProfileNavItem[3];
			_categories[0] = new ProfileNavCategory(StringTable.ContactProfile.Detail, items);
			items[0] = new ProfileNavItem(this, StringTable.ContactProfile.KeyBasic,
					StringTable.ContactProfile.Basic, typeof(BasicProfilieControl));
			items[1] = new ProfileNavItem(this, StringTable.ContactProfile.KeyExtend,
					StringTable.ContactProfile.Extend, typeof(ExtendInfoControl));
			items[2] = new ProfileNavItem(this, StringTable.ContactProfile.KeyPermissionSettring,
					StringTable.ContactProfile.PermissionSetting, typeof(PermissionControl));
		}

		public static void AddStar<T>(Control owner, Point location, ContactInfoItem<T> item, StarConfirmHandler callBack)
		{
		}

	}
}
