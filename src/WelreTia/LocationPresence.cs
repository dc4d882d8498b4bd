/*
 * Holds a city and a distance as strings. They are filled either by the constructor or by reading
 * the attributes of a location child element from XML.
 */
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 位置信息
    /// </summary>
    public class LocationPresence
    {
        private string _city;
        private string _distance;
        public LocationPresence()
        {

        }
        public LocationPresence(string city, string distance)
        {
            _city = city;
            _distance = distance;
        }

        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                _city = value;
            }
        }

        public string Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
            }
        }

        /// <summary>
        /// Expects the parent of the location element. If there is no location child, the current
        /// values are left unchanged; a null node throws when SelectSingleNode is called on it.
        /// </summary>
        public void LoadXmlNode(XmlNode node)
        {
            // Reassigns the parameter to the child element, so both attribute reads below look at
            // the location element and not at its parent.
            node = node.SelectSingleNode("location");
            if (node != null)
            {
                _city = XmlHelper.ReadXmlAttributeString(node, "city");
                _distance = XmlHelper.ReadXmlAttributeString(node, "distance");
            }
        }
    }
}
