/*
 * Converts PermissionPointName values to their string names and back, using two mirrored switch
 * statements that share one set of string constants. Neither method keeps state, so they can be
 * called in any order. Twelve values map in both directions. Anything else encodes to an empty
 * string and decodes to unknown, so an unmapped value cannot survive a round trip.
 */
using System;
using Zenmevio.Common.Permission;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Maps PermissionPointName values to lowercase wire strings and back. Each value must have the
    /// same string in both switches.
    /// </summary>
    public static class PermissionPointNameHelper
    {
        /// <summary>
        /// The constants serve as case labels in both switches, which C# allows only for
        /// compile-time constants. Editing a string here changes encoding and decoding together.
        /// </summary>
        const string IDENTITY = "identity";
        const string PHONE = "phone";
        const string EMAIL = "email";
        const string BIRTHDAY = "birthday";
        const string BUSINESS = "business";
        const string CONTACT = "contact";
        const string BUDDY = "buddy";
        const string IVR = "ivr";
        const string LOCATION = "location";
        const string PRESENCE = "presence";
        // The add-buddy verification points of the security page go by their own names.
        const string LET_ME_ADD_YOU_BECAUSE_BUDDY = "LetMeAddYou_Because_Buddy";
        /// <summary>
        /// These two keep their mixed case, and decoding is case-sensitive, so
        /// "letmeaddyou_because_stranger" would decode to unknown.
        /// </summary>
        const string LET_ME_ADD_YOU_BECAUSE_STRANGER = "LetMeAddYou_Because_Stranger";

        public static string PermissionPointName2Str(PermissionPointName obj)
        {
            // Example: PermissionPointName.ivr returns "ivr". Any value without a case, including
            // an integer cast to the enum, falls to default.
            switch (obj)
            {
                case PermissionPointName.identity:
                    return IDENTITY;
                case PermissionPointName.phone:
                    return PHONE;
                case PermissionPointName.email:
                    return EMAIL;
                case PermissionPointName.birthday:
                    return BIRTHDAY;
                case PermissionPointName.business:
                    return BUSINESS;
                case PermissionPointName.contact:
                    return CONTACT;
                case PermissionPointName.buddy:
                    return BUDDY;
                case PermissionPointName.ivr:
                    return IVR;
                case PermissionPointName.location:
                    return LOCATION;
                case PermissionPointName.presence:
                    return PRESENCE;
                case PermissionPointName.LetMeAddYou_Because_Buddy:
                    return LET_ME_ADD_YOU_BECAUSE_BUDDY;
                case PermissionPointName.LetMeAddYou_Because_Stranger:
                    return LET_ME_ADD_YOU_BECAUSE_STRANGER;
                default:
                    // Values not listed, including unknown, map to an empty string. Converting
                    // that back gives unknown.
                    return String.Empty;
            }
        }

        /// <summary>
        /// A caller cannot tell an unrecognised string from a deliberate unknown, since both return
        /// PermissionPointName.unknown.
        /// </summary>
        public static PermissionPointName Str2PermissionPointName(string pointName)
        {
            // Matching is exact and case-sensitive. null and any other string give unknown.
            switch (pointName)
            {
                // Example: "ivr" returns PermissionPointName.ivr, so
                // Str2PermissionPointName(PermissionPointName2Str(v)) gives v back for each mapped
                // value.
                case IDENTITY:
                    return PermissionPointName.identity;
                case PHONE:
                    return PermissionPointName.phone;
                case EMAIL:
                    return PermissionPointName.email;
                case BIRTHDAY:
                    return PermissionPointName.birthday;
                case BUSINESS:
                    return PermissionPointName.business;
                case CONTACT:
                    return PermissionPointName.contact;
                case BUDDY:
                    return PermissionPointName.buddy;
                case IVR:
                    return PermissionPointName.ivr;
                case LOCATION:
                    return PermissionPointName.location;
                case PRESENCE:
                    return PermissionPointName.presence;
                case LET_ME_ADD_YOU_BECAUSE_BUDDY:
                    return PermissionPointName.LetMeAddYou_Because_Buddy;
                case LET_ME_ADD_YOU_BECAUSE_STRANGER:
                    return PermissionPointName.LetMeAddYou_Because_Stranger;
                // A new point needs a case here and in PermissionPointName2Str. With only the
                // encoding case, its string would decode to unknown.
                default:
                    return PermissionPointName.unknown;
            }
        }
    }
}
