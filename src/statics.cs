using System;
using System.Configuration;

namespace DV4MF2
{
    // program wide state and settings
    static class statics
    {
        public static bool running = false; // the worker threads run while true
        public static int os = (Environment.OSVersion.Platform == PlatformID.Unix) ? 1 : 0; // 1 = Unix
        public static bool hamnetIPs = Convert.ToBoolean(ConfigurationManager.AppSettings["hamnetIPs"]); // HAMNET mode: no internet look-ups
        public static string listserver = ConfigurationManager.AppSettings["listserver"]; // base address of the list server

        // addresses of the lists on the list server
        public static string getDMRreflectorIP()
        {
            return listserver + "dmr.txt";
        }

        public static string getUserNumberCallIP()
        {
            return listserver + "users.txt";
        }

        public static string getDMRmasterIP()
        {
            return listserver + "masters.txt";
        }

        public static string getBMreflectorIP()
        {
            return listserver + "bm.txt";
        }

        public static string getBMmasterIP()
        {
            return listserver + "bmasters.txt";
        }

        public static string getDCSreflectorIP()
        {
            return listserver + "dcs.txt";
        }

        public static string getFCSreflectorIP()
        {
            return listserver + "fcs.txt";
        }

        public static string getPCSreflectorIP()
        {
            return listserver + "pcs.txt";
        }

        public static string getTalkgroups()
        {
            return listserver + "talkgroups.txt";
        }
    }
}
