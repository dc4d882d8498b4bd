/*
 * Local Windows-account settings built on PropertyDictionary. It holds an AutoStart flag (true
 * until set) and the NetworkSetting taken from NetworkSetting.Instance when the object is created.
 * ToWndXml writes only AutoStart. The generic accessors at the end forward to the base
 * dictionary's Inner methods for callers inside the assembly.
 */
using System.Xml;

using Zenmevio.Client;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Zenmevio.Client.Utils;

namespace WelreTia
{
	/// <summary>
	/// Sets the local settings on Windows.
	/// </summary>
	public class WindowsUserSetting : PropertyDictionary
    {
        /// <summary>
        /// Read once from NetworkSetting.Instance by the field initializer, when the object is
        /// constructed.
        /// </summary>
        NetworkSetting _networkSetting = NetworkSetting.Instance;

        bool _autoStart = true;

        public WindowsUserSetting()
        {
        }


        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public bool AutoStart
        {
            get { return _autoStart; }
            set { _autoStart = value; }
        }


        public NetworkSetting NetworkSetting
        {
            get { return _networkSetting; }
        }


        public void LoadWndXml(XmlNode xmlNode)
        {
        }

        public string ToWndXml()
        {
            // A bool formats as True or False, giving for example <AutoStart>True</AutoStart>.
            return string.Format("<AutoStart>{0}</AutoStart>", this.AutoStart);
        }

        // For us to access
        internal T GetPropertyValue<T>(string propertyKey)
        {
            // Forwards to the base dictionary's lookup without a default value.
            return base.InnerGetPropertyValue<T>(propertyKey);
        }


		internal T GetPropertyValue<T>(string propertyKey, T defaultValue)
		{
			// Same as the overload above, but passes defaultValue through to the base lookup.
			return base.InnerGetPropertyValue(propertyKey, defaultValue);
		}

        // For us to access
        internal void setPropertyValue<T>(string propertyKey, T objValue)
        {
            // Writes through the base dictionary; AutoStart is stored in its own field, not
            // through this call.
            base.InnerSetPropertyValue(propertyKey, objValue);
        }

    }
}
