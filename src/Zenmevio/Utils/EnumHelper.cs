using System;

namespace Zenmevio.Utils
{
    public static class EnumHelper
    {
        /// <summary>
        /// The enum value of a number given as text ("2"); text that is no number gives the
        /// zero value of T.
        /// </summary>
        public static T IntStrToEnum<T>(string text)
        {
            int value;
            if (text != null && int.TryParse(text.Trim(), out value))
            {
                return (T)Enum.ToObject(typeof(T), value);
            }
            return default(T);
        }

        /// <summary>
        /// The enum value of the number, or defaultValue when T has no such value (a flags
        /// enum accepts any combination of its flags).
        /// </summary>
        public static T Int32ToEnum<T>(int value, T defaultValue)
        {
            Type type = typeof(T);
            if (Enum.IsDefined(type, value))
            {
                return (T)Enum.ToObject(type, value);
            }
            if (type.IsDefined(typeof(FlagsAttribute), false))
            {
                long all = 0;
                foreach (object flag in Enum.GetValues(type))
                {
                    all |= Convert.ToInt64(flag);
                }
                if ((value & ~all) == 0)
                {
                    return (T)Enum.ToObject(type, value);
                }
            }
            return defaultValue;
        }
    }
}
