/*
 * Defines an attribute, allowed once per property and not inherited, that tags a setting property
 * with a ConfigCategory fixed when it is applied.
 */
using System;


namespace WelreTia
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class ConfigCategoryAttribute : Attribute
    {
        private ConfigCategory _cfgCategory;
        public ConfigCategory ConfigCategory
        {
            get
            {
                return this._cfgCategory;
            }
        }

        public ConfigCategoryAttribute(ConfigCategory cfgCategory)
        {
            _cfgCategory = cfgCategory;
        }
    }
}
