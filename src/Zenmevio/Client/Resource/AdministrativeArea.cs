using System.Collections.Generic;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// A country, province or city: its code (Key), its name, the area it lies in, and the areas
    /// under it by code. The area is itself the dictionary of those areas, so a lookup can walk
    /// down with area[code] or area.SubArea[code].
    /// </summary>
    public class AdministrativeArea : Dictionary<string, AdministrativeArea>
    {
        private readonly AdministrativeArea _parent;
        private readonly string _key;
        private readonly string _name;

        public AdministrativeArea(string key, string name)
            : this(null, key, name)
        {
        }

        public AdministrativeArea(AdministrativeArea parent, string key, string name)
        {
            _parent = parent;
            _key = key;
            _name = name;
        }

        public string Key
        {
            get { return _key; }
        }

        public string Name
        {
            get { return _name; }
        }

        public AdministrativeArea Parent
        {
            get { return _parent; }
        }

        public Dictionary<string, AdministrativeArea> SubArea
        {
            get { return this; }
        }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// The top areas of a region list (countries, or the provinces of one country) by code.
    /// </summary>
    public class AdministrativeAreaTree : Dictionary<string, AdministrativeArea>
    {
        public Dictionary<string, AdministrativeArea> SubArea
        {
            get { return this; }
        }
    }
}
