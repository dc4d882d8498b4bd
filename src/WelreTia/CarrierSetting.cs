namespace WelreTia
{
    /// <summary>
    /// Carrier branding held in the system setting: the text of the carrier link on the main
    /// window. The system configuration brings no carrier node, so nothing of it is cached and the
    /// text stays empty until a value is stored under its key.
    /// </summary>
    public class CarrierSetting
    {
        private static CarrierSetting _instance;
        private readonly SystemSetting _systemSetting;

        internal CarrierSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
            _instance = this;
        }

        /// <summary>
        /// The carrier setting of the newest system setting, the signed-in user's.
        /// </summary>
        public static CarrierSetting Instance
        {
            get { return _instance ?? new CarrierSetting(null); }
        }

        public string AdWord
        {
            get
            {
                if (_systemSetting == null)
                {
                    return string.Empty;
                }
                return _systemSetting.GetPropertyValue<string>(PropertyKey.CarrierSetting.AdWord, string.Empty);
            }
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
