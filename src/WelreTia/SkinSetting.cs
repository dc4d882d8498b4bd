namespace WelreTia
{
    /// <summary>
    /// The skin (theme) the user chose; saved with the user settings as SkinName. An unset skin is
    /// "default".
    /// </summary>
    public class SkinSetting : PropertyDictionary
    {
        public const string DefaultSkinName = "default";

        public SkinSetting()
        {
        }

        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<string> CurrentSkinName
        {
            get { return InnerGetPropertyValue<ProposedData<string>>(PropertyKey.SkingSetting.SkinName, new ProposedData<string>(DefaultSkinName)); }
            set { InnerSetPropertyValue<ProposedData<string>>(PropertyKey.SkingSetting.SkinName, value); }
        }

        /// <summary>
        /// Forgets the user's choice, so the default skin is used again.
        /// </summary>
        public void ClearUserCfg()
        {
            TryRemove(PropertyKey.SkingSetting.SkinName);
        }
    }
}
