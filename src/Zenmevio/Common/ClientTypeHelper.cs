using System;

namespace Zenmevio.Common
{
    /// <summary>
    /// Reads the device-type text of a presence (&lt;pr dt="..."/&gt;): "PC" for the desktop client,
    /// "WAP" or "WC" for the mobile web, "EMAIL" for mail, and the name of a phone client ("J2ME",
    /// "SymbianS", "iPhone", "Android", ...) for a smartphone, which the contact list files under
    /// ClientTypeCategory.SMS.
    /// </summary>
    public static class ClientTypeHelper
    {
        /// <summary>
        /// null when no device type is given; Undefined for an unknown text.
        /// </summary>
        public static ClientTypeCategory? String2ClientTypeCategory(string clientType)
        {
            if (string.IsNullOrEmpty(clientType))
            {
                return null;
            }
            string t = clientType.Trim().ToUpperInvariant();
            switch (t)
            {
                case "PC":
                    return ClientTypeCategory.PC;
                case "WAP":
                case "WC":
                    return ClientTypeCategory.WC;
                case "EMAIL":
                case "MAIL":
                    return ClientTypeCategory.Email;
                case "SMS":
                    return ClientTypeCategory.SMS;
                default:
                    return String2ClientType(clientType) != ClientType.Unknown || t == "ANDROID" || t.StartsWith("J2ME")
                        ? ClientTypeCategory.SMS : ClientTypeCategory.Undefined;
            }
        }

        public static ClientType String2ClientType(string clientType)
        {
            if (string.IsNullOrEmpty(clientType))
            {
                return ClientType.Unknown;
            }
            string t = clientType.Trim();
            if (t.Equals("PC", StringComparison.OrdinalIgnoreCase))
                return ClientType.PC;
            if (t.Equals("iPhone", StringComparison.OrdinalIgnoreCase))
                return ClientType.iPhone;
            if (t.Equals("iPad", StringComparison.OrdinalIgnoreCase))
                return ClientType.iPad;
            if (t.StartsWith("Symbian", StringComparison.OrdinalIgnoreCase))
                return t.StartsWith("SymbianS60V3", StringComparison.OrdinalIgnoreCase) ? ClientType.SymbianS60V3R1 : ClientType.SymbianS;
            if (t.StartsWith("J2ME", StringComparison.OrdinalIgnoreCase) || t.Equals("J", StringComparison.OrdinalIgnoreCase))
                return t.StartsWith("J2ME", StringComparison.OrdinalIgnoreCase) ? ClientType.J2MER1 : ClientType.J;
            if (t.Equals("Android", StringComparison.OrdinalIgnoreCase) || t.Equals("MobileApp", StringComparison.OrdinalIgnoreCase))
                return ClientType.MobileApp;
            if (t.Equals("Handset", StringComparison.OrdinalIgnoreCase) || t.Equals("SMS", StringComparison.OrdinalIgnoreCase))
                return ClientType.Handset;
            if (t.Equals("Mobile", StringComparison.OrdinalIgnoreCase) || t.Equals("WAP", StringComparison.OrdinalIgnoreCase)
                || t.Equals("WC", StringComparison.OrdinalIgnoreCase))
                return ClientType.Mobile;
            return ClientType.Unknown;
        }
    }
}
