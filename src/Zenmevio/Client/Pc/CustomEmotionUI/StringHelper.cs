/*
 * Builds random strings drawn only from the digits 0–9 and the uppercase letters A–Z.
 */
using System;
using System.Text;

namespace Zenmevio.Client.Pc.CustomEmotionUI
{
    class StringHelper
    {
        static Random m_rnd = new Random();

        public static char RandomChar()
        {
            // Next(122) yields 0–121; values outside 48–57 and 65–90 are redrawn, so 97 ('a') is
            // rejected and 65 gives 'A'.
            int i = m_rnd.Next(122);
            while (   ((i < 48 || i > 57) && (i < 65 || i > 90))
                   )
            {
                i = m_rnd.Next(122);
            }
            return (char)i;
        }

        public static string RandomString(int length)
        {
            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                sb.Append(RandomChar());
            }
            return sb.ToString();
        }
    }
}
