/*
 * Collects the running processes named exactly "FetionFx" and appends their process IDs, joined by
 * "&", to a message string; the list from listcourse is meant to be passed into amalgamate.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Zenmevio.Common.Utils
{
    public class Courseparse
    {
        private static int courseID;

        public static int _CourseID
        {
            get { return courseID; }
            set { courseID = value; }
        }

        public static List<Process> listcourse()
        {
            Process[] p = Process.GetProcesses();
            List<Process> listProc=new List<Process>();
            for (int i = 0; i < p.Length; i++)
            {
                // The match is exact and case-sensitive.
                if (p[i].ProcessName.ToString() == "FetionFx")
                {
                    listProc.Add(p[i]);
                }
            }
            return listProc;
        }
        public static string amalgamate(string message, List<Process> listcourseid)
        {
            string pids = string.Empty;
            for (int i = 0; i < listcourseid.Count; i++)
            {
                // The first ID has no leading separator. For example, message "m" with IDs 12 and
                // 34 gives "m12&34", and an empty list returns the message unchanged.
                if (i == 0)
                {
                    pids = listcourseid[i].Id.ToString();
                }
                else
                {
                    pids = pids + "&" + listcourseid[i].Id.ToString();
                }
            }
            return message + pids;
        }
    }
}
