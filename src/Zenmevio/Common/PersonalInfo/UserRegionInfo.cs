namespace Zenmevio.Common.PersonalInfo
{
    /// <summary>
    /// The region of a user as the profile stores it ("user-region"): the codes of the nationality,
    /// the province and the city, written "&lt;nationality&gt;.&lt;province&gt;.&lt;city&gt;" (empty
    /// parts stay empty, e.g. "CN.11." or "HK.."). The names are filled in by the code translator
    /// for display.
    /// </summary>
    public class UserRegionInfo
    {
        private const char Separator = '.';

        private string _userNationalityCode = string.Empty;
        private string _provinceCode = string.Empty;
        private string _cityCode = string.Empty;

        public UserRegionInfo(string region)
        {
            if (!string.IsNullOrEmpty(region))
            {
                string[] parts = region.Split(Separator);
                _userNationalityCode = parts[0].Trim();
                if (parts.Length > 1)
                {
                    _provinceCode = parts[1].Trim();
                }
                if (parts.Length > 2)
                {
                    _cityCode = parts[2].Trim();
                }
            }
        }

        public UserRegionInfo(string userNationalityCode, string provinceCode, string cityCode)
        {
            _userNationalityCode = userNationalityCode ?? string.Empty;
            _provinceCode = provinceCode ?? string.Empty;
            _cityCode = cityCode ?? string.Empty;
        }

        public string UserNationalityCode
        {
            get { return _userNationalityCode; }
            set { _userNationalityCode = value ?? string.Empty; }
        }

        public string ProvinceCode
        {
            get { return _provinceCode; }
            set { _provinceCode = value ?? string.Empty; }
        }

        public string CityCode
        {
            get { return _cityCode; }
            set { _cityCode = value ?? string.Empty; }
        }

        public string UserNationality { get; set; }

        public string Province { get; set; }

        public string City { get; set; }

        /// <summary>
        /// The stored form; an empty region gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (_userNationalityCode.Length == 0 && _provinceCode.Length == 0 && _cityCode.Length == 0)
            {
                return string.Empty;
            }
            return _userNationalityCode + Separator + _provinceCode + Separator + _cityCode;
        }
    }
}
