/*
 * Holds MMS settings as a PropertyDictionary; SaveMMS is tagged as a user setting yet always
 * returns false.
 */
namespace WelreTia
{
    public class MmsSetting : PropertyDictionary
    {
        internal MmsSetting()
            : base()
        {
        }

        [ConfigCategory(ConfigCategory.User)]
        public bool SaveMMS
        {
            get
            {
                return false;
            }
        }
    }
}
