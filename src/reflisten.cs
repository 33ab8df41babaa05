using System;
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace DV4MF2
{
    class reflisten
    { 
        #region variables
        // downloaded lists
        private List<unilist> dmrreflist = new List<unilist>(200);
        private List<unilist> bmreflist = new List<unilist>(200);
        private List<unilist> userlist = new List<unilist>(250);
        private List<unilist> masterlist = new List<unilist>(200);
        private List<unilist> bmasterlist = new List<unilist>(200);
        private List<unilist> dcsreflist = new List<unilist>(250);
        private List<unilist> fcsreflist = new List<unilist>(250);
        private List<unilist> pcsreflist = new List<unilist>(200);
        private List<unilist> xtglist = new List<unilist>(200);

        public bool dmrloaded; // lists are loaded flag
        public bool bmloaded;
        public bool userloaded;
        public bool masterloaded;
        public bool bmasterloaded;
        public bool dcsloaded;
        public bool fcsloaded;
        public bool pcsloaded;
        public bool xtgloaded;

        private int dmrresult; // lists are downloaded states: 0=no answer 1=got the data 2=answer, but download error
        private int bmresult; // lists are downloaded states: 0=no answer 1=got the data 2=answer, but download error
        private int userresult;
        private int masterresult;
        private int bmasterresult;
        private int dcsresult;
        private int fcsresult;
        private int pcsresult;
        private int xtgresult;

        #endregion
        // ============================================== program code ===================================================
        // start download of all lists
        public int loadAllLists()
        {
            // This method always returns 0. The nine downloads run asynchronously and finish later
            // through the DLcallback methods, so callers must check ListsAvailable or the *loaded
            // flags rather than this result.
            int gotalllists = 0; // not all lists downloaded.

            // loading reflector list
            dmrresult = 0;
            bmresult = 0;
            userresult = 0;
            masterresult = 0;
            bmasterresult = 0;
            dcsresult = 0;
            fcsresult = 0;
            pcsresult = 0;
            xtgresult = 0;

            WebClient webClient1 = new WebClient();
            Uri url1 = new Uri(statics.getDMRreflectorIP());
            webClient1.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackDMR);
            webClient1.DownloadStringAsync(url1);

            // loading user call list
            WebClient webClient2 = new WebClient();
            Uri url2 = new Uri(statics.getUserNumberCallIP());
            webClient2.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackUSER);
            webClient2.DownloadStringAsync(url2);

            // loading dmr master list
            WebClient webClient3 = new WebClient();
            Uri url3 = new Uri(statics.getDMRmasterIP());
            webClient3.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackMASTER);
            webClient3.DownloadStringAsync(url3);

            // loading bm reflector list
            WebClient webClient4 = new WebClient();
            Uri url4 = new Uri(statics.getBMreflectorIP());
            webClient4.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackBM);
            webClient4.DownloadStringAsync(url4);

            // loading bm master list
            WebClient webClient5 = new WebClient();
            Uri url5 = new Uri(statics.getBMmasterIP());
            webClient5.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackBMASTER);
            webClient5.DownloadStringAsync(url5);

            // loading dcs reflector list
            WebClient webClient6 = new WebClient();
            Uri url6 = new Uri(statics.getDCSreflectorIP());
            webClient6.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackDCS);
            webClient6.DownloadStringAsync(url6);

            // loading fcs reflector list
            WebClient webClient7 = new WebClient();
            Uri url7 = new Uri(statics.getFCSreflectorIP());
            webClient7.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackFCS);
            webClient7.DownloadStringAsync(url7);

            WebClient webClient8 = new WebClient();
            Uri url8 = new Uri(statics.getPCSreflectorIP());
            webClient8.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackPCS);
            webClient8.DownloadStringAsync(url8);

            // loading talkgroup list
            WebClient webClient9 = new WebClient();
            Uri url9 = new Uri(statics.getTalkgroups());
            webClient9.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DLcallbackXTG);
            webClient9.DownloadStringAsync(url9);

            // all downloads started
            return gotalllists;
        }

        private void DLcallbackDMR(Object sender, DownloadStringCompletedEventArgs e)
	    {
            if (!e.Cancelled && (e.Error == null))
            {
                // The state is set to 1 before parsing. A parse exception changes it to 2, but
                // entries added before the exception stay in the list and the cache file is not
                // rewritten.
                dmrresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { '\n', '\r' };
                    string[] strings1;
                    char[] delimiterChars2 = { '@' };
                    string[] strings2;

                    // Splitting on both '\r' and '\n' turns each CRLF line ending into an extra
                    // empty string. Empty strings give a one-piece split, fail the length test and
                    // are skipped.
                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1) 
                    {
                        strings2 = t.Split(delimiterChars2);
                        // Only lines with exactly four '@'-separated pieces are accepted. Headers,
                        // blank lines and malformed lines are ignored.
                        if (strings2.Length == 4)
                        {
                            string id = strings2[0];
                            string name = strings2[1];
                            int j = name.IndexOf(' ');
                            // Drops the first word when the name has a space after index 0, so
                            // "XRF Alpha" becomes "Alpha". A name that starts with a space, or has
                            // no space, is kept as it is.
                            if (j > 0) name = name.Substring(j + 1);
                            // Entries are appended and the list is never cleared. Another load run
                            // on the same instance adds its entries after the earlier ones, and
                            // lookups return the first match.
                            dmrreflist.Add(new unilist(id, " ", name, " ", ""));
                        }
                    }
                    SaveList(dmrreflist, Application.UserAppDataPath + "/DV4MF2_dmr.dat");
                    dmrloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    dmrresult = 2; // some error
                }
            }
            else dmrresult = 2; // some error
	    }

        private void DLcallbackUSER(Object sender, DownloadStringCompletedEventArgs e)
	    {
            if (!e.Cancelled && (e.Error == null))
            {
                userresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { ' ', '\n' };
                    string[] strings1;
                    char[] delimiterChars2 = { '@' };
                    string[] strings2;

                    // This list is split on spaces and newlines, not carriage returns. A field
                    // that contains a space is therefore cut into separate tokens, and only tokens
                    // with more than three '@' pieces become users.
                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1) 
                    {
                        strings2 = t.Split(delimiterChars2);
                        if (strings2.Length > 3) userlist.Add(new unilist(strings2[0], strings2[1], strings2[3], " ", ""));
                    }
                    SaveList(userlist, Application.UserAppDataPath + "/DV4MF2_usr.dat");
                   userloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    userresult = 2; // some error
                }
            }
            else userresult = 2; // some error
	    }

        private void DLcallbackMASTER(Object sender, DownloadStringCompletedEventArgs e)
    	{
            if (!e.Cancelled && (e.Error == null))
            {
                masterresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { ' ', '\n' };
                    string[] strings1;
                    char[] delimiterChars2 = { '@' };
                    string[] strings2;
                    
                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1) 
                    {
                        strings2 = t.Split(delimiterChars2);
                        // A master line must have exactly three '@' pieces. The first piece is the
                        // network address and the second is the display name.
                        if (strings2.Length == 3)
                        {
                            string masternet = strings2[0];
                            masterlist.Add(new unilist("MASTERLIST", "", strings2[1], " ", masternet));
                        }
                    }
                    SaveList(masterlist, Application.UserAppDataPath + "/DV4MF2_master.dat");
                    masterloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    masterresult = 2; // some error
                }
            }
            else masterresult = 2; // some error
	    }

        private void DLcallbackBM(Object sender, DownloadStringCompletedEventArgs e)
    	{
            if (!e.Cancelled && (e.Error == null))
            {
                bmresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { '\n', '\r' };
                    string[] strings1;
                    char[] delimiterChars2 = { '@' };
                    string[] strings2;

                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1)
                    {
                        strings2 = t.Split(delimiterChars2);
                        if (strings2.Length == 4)
                        {
                            string id = strings2[0];
                            string name = strings2[1];
                            int j = name.IndexOf(' ');
                            if (j > 0) name = name.Substring(j + 1);
                            bmreflist.Add(new unilist(id, " ", name, " ", ""));
                        }
                    }
                    SaveList(bmreflist, Application.UserAppDataPath + "/DV4MF2_bm.dat");
                    bmloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    bmresult = 2; // some error
                }
            }
            else bmresult = 2; // some error
	    }

        private void DLcallbackBMASTER(Object sender, DownloadStringCompletedEventArgs e)
    	{
            if (!e.Cancelled && (e.Error == null))
            {
                bmasterresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { ' ', '\n' };
                    string[] strings1;
                    char[] delimiterChars2 = { '@' };
                    string[] strings2;

                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1)
                    {
                        strings2 = t.Split(delimiterChars2);
                        if (strings2.Length == 3)
                        {
                            string masternet = strings2[0];
                            bmasterlist.Add(new unilist("BMASTERLIST", "", strings2[1], " ", masternet));
                        }
                    }
                    SaveList(bmasterlist, Application.UserAppDataPath + "/DV4MF2_bmaster.dat");
                    bmasterloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    bmasterresult = 2; // some error
                }
            }
            else bmasterresult = 2; // some error
	    }

        private void DLcallbackDCS(Object sender, DownloadStringCompletedEventArgs e)
    	{
            if (!e.Cancelled && (e.Error == null))
            {
                dcsresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { '\n', '\r' };
                    string[] strings1;
                    char[] delimiterChars2 = { ';', '"' };
                    string[] strings2;

                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1)
                    {
                        strings2 = t.Split(delimiterChars2);
                        // Splitting on both ';' and '"' also breaks at the quotes around each
                        // field, which adds empty pieces. A valid row therefore has exactly 12
                        // pieces, with the name at index 1, the port-like value at index 4 and the
                        // address at index 7.
                        if (strings2.Length == 12)
                        {
                            string namen = strings2[1];
                            // The header row has the same 12-piece shape, so it is dropped by its
                            // "Groupname" title.
                            if (namen != "Groupname")
                            {
                                string port = strings2[4];
                                string ip = strings2[7];
                                dcsreflist.Add(new unilist(port, " ", namen, ip, ""));
                            }
                        }
                    }
                    SaveList(dcsreflist, Application.UserAppDataPath + "/DV4MF2_dcs.dat");
                    dcsloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    dcsresult = 2; // some error
                }
            }
            else dcsresult = 2; // some error

	    }

        private void DLcallbackFCS(Object sender, DownloadStringCompletedEventArgs e)
    	{
            if (!e.Cancelled && (e.Error == null))
            {
                fcsresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { '\n', '\r' };
                    string[] strings1;
                    char[] delimiterChars2 = { ';', '"' };
                    string[] strings2;

                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1)
                    {
                        strings2 = t.Split(delimiterChars2);
                        if (strings2.Length == 12)
                        {
                            string namen = strings2[1];
                            if (namen != "Groupname")
                            {
                                string port = strings2[4];
                                string ip = strings2[7];
                                fcsreflist.Add(new unilist(port, " ", namen, ip, ""));
                            }
                        }
                    }
                    SaveList(fcsreflist, Application.UserAppDataPath + "/DV4MF2_fcs.dat");
                    fcsloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    fcsresult = 2; // some error
                }
            }
            else fcsresult = 2; // some error
	    }

        private void DLcallbackPCS(Object sender, DownloadStringCompletedEventArgs e)
    	{
            if (!e.Cancelled && (e.Error == null))
            {
                pcsresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { '\n', '\r' };
                    string[] strings1;
                    char[] delimiterChars2 = { ';', '"' };
                    string[] strings2;

                    strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1)
                    {
                        strings2 = t.Split(delimiterChars2);
                        if (strings2.Length == 12)
                        {
                            string namen = strings2[1];
                            if (namen != "Groupname")
                            {
                                string port = strings2[4];
                                string ip = strings2[7];
                                pcsreflist.Add(new unilist(port, " ", namen, ip, ""));
                            }
                        }
                    }
                    SaveList(pcsreflist, Application.UserAppDataPath + "/DV4MF2_pcs.dat");
                    pcsloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    pcsresult = 2; // some error
                }
            }
            else pcsresult = 2; // some error
	    }

        private void DLcallbackXTG(Object sender, DownloadStringCompletedEventArgs e)
        {
            if (!e.Cancelled && (e.Error == null))
            {
                xtgresult = 1; // data got

                // copy the content (data) to a string called result
                try
                {
                    string result = e.Result;
                    char[] delimiterChars1 = { '\n', '\r' };
                    char[] delimiterChars2 = { ';', ' ', '"' };
                    string[] strings2;
                    // The file name is relative, so its presence is checked in the process's
                    // current directory. If it exists, the warning about a lower published version
                    // is suppressed.
                    var notfile = "version.OFF";

                    string[] strings1 = result.Split(delimiterChars1);

                    foreach (string t in strings1)
                    {
                        strings2 = t.Split(delimiterChars2);
                        // Only lines with at least five pieces are read, because indexes 3 and 4
                        // are used; shorter ones are skipped.
                        if (strings2.Length > 4)
                        {
                            string nummer = strings2[0];
                            // The header line starts with "zone" and is skipped.
                            if (nummer != "zone")
                            {
                                string tgname = strings2[3] + strings2[4];
                                xtglist.Add(new unilist("Talkgroup", "", nummer, tgname, ""));
                                // The entry with number 9999999 is also kept in the list, but its
                                // text carries the currently published control panel version.
                                if (nummer == "9999999") // new version list
                                {
                                    // Takes the text from the first ':' to the end and then
                                    // removes the colon, so "V:1.2.3" gives "1.2.3". Text without
                                    // a ':' makes IndexOf return -1, Substring throws, and the
                                    // download is treated as failed.
                                    var ss = tgname.Substring(tgname.IndexOf(":"), tgname.Length - tgname.IndexOf(":"));
                                    Version publishedversion = new Version(ss.Replace(":", ""));
                                    Version programversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                                    // A higher published version asks the user to update. A lower
                                    // published version means this build is newer than the
                                    // official one, and it gets a separate warning. Equal versions
                                    // show nothing.
                                    if (publishedversion.CompareTo(programversion) > 0) MessageBox.Show("New Controlpanel version V" + publishedversion + " available!\r\n"
                                                                + "Please update your control panel!\r\n", "DV4MF2 - " + "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    else if (publishedversion.CompareTo(programversion) < 0) // The published version is lower than this one
                                    {
                                        if (!File.Exists(notfile))
                                            MessageBox.Show("Controlpanel version not supported!\r\n\r\n" + "Current official version: V" + publishedversion + " published!" + "\r\n" +
                                            "You are running version V" + programversion + ".\r\n\r\n" + "Beta- and Prereleases might be unstable!", "DV4MF2 - " + "Info", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                                    }
                                }
                            }
                        }
                    }
                    SaveList(xtglist, Application.UserAppDataPath + "/DV4MF2_xtg.dat");
                    xtgloaded = true; // lists are up to date and are loaded
                }
                catch
                {
                    xtgresult = 2; // some error
                }
            }
            else xtgresult = 2; // some error
        }
        // =========================================================================================================================================
        private bool SaveList(List<unilist> list, string fn)
        {
            // An empty list is never written, so a download that yielded no entries leaves the
            // previous cache file in place.
            if (list.Count == 0) return false;
            try
            {
                StreamWriter sw = new StreamWriter(fn);
                // The file format is a count line followed by each entry's own Save output.
                // LoadList reads exactly that many entries back.
                sw.WriteLine(list.Count.ToString());
                for (int i = 0; i < list.Count; i++) list[i].Save(sw);
                sw.Close();
                return true;
            }
            catch { }
            return false;
        }

        private bool LoadList(List<unilist> list, string fn)
        {
            StreamReader sr = null;
            try
            {
                // The cached entries replace what a failed download left in the list.
                list.Clear();
                sr = new StreamReader(fn);
                // A missing or unreadable file, or a count line that is not a number, lands in the
                // catch and returns false. Entries read before an error stay in the list.
                int cnt = Convert.ToInt32(sr.ReadLine());
                for (int i = 0; i < cnt; i++)
                {
                    unilist o = new unilist();
                    o.Read(sr);
                    list.Add(o);
                }
                sr.Close();
                return true;
            }
            catch { }
            if (sr != null) sr.Close(); // not left open after an error
            return false;
        }

        // loads lists from chache
        public bool LoadCacheLists()
        {
            // Only lists whose download did not succeed are loaded from cache. The result is true
            // when every one of those loads succeeded, and when every download succeeded.
            bool reslt = true;

            if (dmrresult != 1) reslt &= LoadList(dmrreflist, Application.UserAppDataPath + "/DV4MF2_dmr.dat");
            if (userresult != 1) reslt &= LoadList(userlist, Application.UserAppDataPath + "/DV4MF2_usr.dat");
            if (masterresult != 1) reslt &= LoadList(masterlist, Application.UserAppDataPath + "/DV4MF2_master.dat");
            if (bmresult != 1) reslt &= LoadList(bmreflist, Application.UserAppDataPath + "/DV4MF2_bm.dat");
            if (bmasterresult != 1) reslt &= LoadList(bmasterlist, Application.UserAppDataPath + "/DV4MF2_bmaster.dat");
            if (dcsresult != 1) reslt &= LoadList(dcsreflist, Application.UserAppDataPath + "/DV4MF2_dcs.dat");
            if (fcsresult != 1) reslt &= LoadList(fcsreflist, Application.UserAppDataPath + "/DV4MF2_fcs.dat");
            if (pcsresult != 1) reslt &= LoadList(pcsreflist, Application.UserAppDataPath + "/DV4MF2_pcs.dat");
            if (xtgresult != 1) reslt &= LoadList(xtglist, Application.UserAppDataPath + "/DV4MF2_xtg.dat");
            
            return reslt;
        }

        // get callsign of a user id
        public string GetCall(string id)
        {
            // Returns null when the id is unknown. The first matching entry wins when ids repeat.
            string ret = null;
            for (int i = 0; i < userlist.Count; i++)
            {
                if (id == userlist[i].id)
                {
                    ret = userlist[i].call;
                    break;
                }
            }
            return ret;
        }
        
        // get status of loading lists
        public bool ListsAvailable()
        {
            // The marker file is looked up in the current directory, not the application data
            // folder.
            string appd = System.IO.Directory.GetCurrentDirectory(); // get current direc
            string filen = "\\debug.on";
            if (statics.os == 1)
            {
                // Unix path separator
                filen = "/debug.on";
            }
            // With the debug marker present, only the DMR, DCS, user and master lists are
            // required. Otherwise BM, BM master and talkgroups are required too. FCS and PCS are
            // never required in either case.
            if (File.Exists(appd + filen)) return ((dmrresult == 1) && (dcsresult == 1)
                && (userresult == 1) && (masterresult == 1));
            else return ((dmrresult == 1) && (bmresult == 1) && (dcsresult == 1)
                && (userresult == 1) && (masterresult == 1) && (bmasterresult == 1) && (xtgresult == 1));
        }

        public string InsertCall(string s1)
        {
            // s1 => contains ids
            // s2 => ret => contains callsigns
            string s2 = s1;
            string ret = "";
            try
            {
                while (true)
                {
                    int i = s2.IndexOf('#');
                    if (i < 0) break;
                    // An id runs from '#' up to the next space, newline, carriage return or NUL,
                    // or to the end of the string.
                    int i2 = s2.IndexOfAny(new char[] { ' ', '\n', '\r', '\0' }, i);
                    if (i2 < 0) i2 = s2.Length;
                    ret = ret + s2.Substring(0, i2);
                    // Skips the '#' before the lookup. For example, "#1234 hi" becomes "#1234/CALL
                    // hi" when 1234 maps to CALL, and stays unchanged when it does not.
                    string call = GetCall(s2.Substring(i, i2 - i).Substring(1));
                    if (call != null) ret = ret + "/" + call;
                    // The remainder starts at the terminator, so the next IndexOf('#') moves
                    // forward and the loop always advances.
                    s2 = s2.Substring(i2);
                }
                return ret + s2;
            }
            catch
            {
                // On an exception this returns only the unprocessed remainder, not the text
                // already built in ret.
                return s2;
            }
        }
        
        // returns a string array with all entrys of the reflectornumber list
        public string[] getDMRreflectorNumbers()
        {
            string[] ret = new string[dmrreflist.Count];
            for (int i = 0; i < dmrreflist.Count; i++) ret[i] = dmrreflist[i].id;
            return ret;
        }

        // returns the name of the dmr reflectors in the list entry
        public string GetDMRName(string num)
        {
            for (int i = 0; i < dmrreflist.Count; i++)
            {
                if (dmrreflist[i].id == num) return dmrreflist[i].name;
            }
            // A single space, not null, means not found, so callers can display the result
            // directly.
            return " ";
        }

        public string[] getBMreflectorNumbers()
        {
            string[] ret = new string[bmreflist.Count];
            for (int i = 0; i < bmreflist.Count; i++) ret[i] = bmreflist[i].id;
            return ret;
        }

        public string GetBMName(string num)
        {
            for (int i = 0; i < bmreflist.Count; i++)
            {
                if (bmreflist[i].id == num) return bmreflist[i].name;
            }
            return " ";
        }
        // returns a string array with all entrys of the master network sever list
        public string[] getMasters()
        {
            string[] ret = new string[masterlist.Count];
            for (int i = 0; i < masterlist.Count; i++) ret[i] = masterlist[i].name;
            return ret;
        }

        // returns the ip number of the selected master network server
        public string GetMasterIP(string name)
        {
            for (int i = 0; i < masterlist.Count; i++)
            {
                // The match ignores surrounding spaces and case. When no server matches, this
                // returns null, unlike the name lookups, which return " ".
                if (masterlist[i].name.Trim().ToUpper() == name.Trim().ToUpper()) return masterlist[i].ip.Trim();
            }
            return null;
        }

        // returns the name of the master servers
        public string GetMasterName(string ip)
        {
            for (int i = 0; i < masterlist.Count; i++)
            {
                if (masterlist[i].ip.Trim().ToUpper() == ip.Trim().ToUpper()) return masterlist[i].name.Trim();
            }
            return " ";
        }

        // returns a string array with all entrys of the master network sever list
        public string[] getBMasters()
        {
            string[] ret = new string[bmasterlist.Count];
            for (int i = 0; i < bmasterlist.Count; i++) ret[i] = bmasterlist[i].name;
            return ret;
        }

        // returns the ip number of the selected master network server
        public string GetBMasterIP(string name)
        {
            for (int i = 0; i < bmasterlist.Count; i++)
            {
                if (bmasterlist[i].name.Trim().ToUpper() == name.Trim().ToUpper()) return bmasterlist[i].ip.Trim();
            }
            return null;
        }

        // returns the name of the master servers
        public string GetBMasterName(string ip)
        {
            for (int i = 0; i < bmasterlist.Count; i++)
            {
                if (bmasterlist[i].ip.Trim().ToUpper() == ip.Trim().ToUpper()) return bmasterlist[i].name.Trim();
            }
            return " ";
        }

        // returns a string array with all entrys of the dcs reflectornumber list
        public string[] getDCSreflectorNumbers()
        {
            string[] ret = new string[dcsreflist.Count];
            for (int i = 0; i < dcsreflist.Count; i++) ret[i] = dcsreflist[i].id;
            return ret;
        }

        // returns the name of the dcs reflectors in the list entry
        public string GetDCSName(string n, string p)
        {
            for (int i = 0; i < dcsreflist.Count; i++)
            {
                // Both fields must match exactly. Unlike the master lookups, there is no trimming
                // or case folding.
                if ((dcsreflist[i].id == n) && (dcsreflist[i].port == p)) return dcsreflist[i].name;
            }
            return " ";
        }

        // returns the name of the fcs reflectors in the list entry
        public string GetFCSName(string n, string p)
        {
            for (int i = 0; i < fcsreflist.Count; i++)
            {
                if ((fcsreflist[i].id == n) && (fcsreflist[i].port == p)) return fcsreflist[i].name;
            }
            return " ";
        }

        // returns a string array with all entrys of the fcs reflectornumber list
        public string[] getFCSreflectorNumbers()
        {
            string[] ret = new string[fcsreflist.Count];
            for (int i = 0; i < fcsreflist.Count; i++) ret[i] = fcsreflist[i].id;
            return ret;
        }

        public string GetPCSName(string n, string p)
        {
            for (int i = 0; i < pcsreflist.Count; i++)
            {
                if ((pcsreflist[i].id == n) && (pcsreflist[i].port == p)) return pcsreflist[i].name;
            }
            return " ";
        }

        public string[] getPCSreflectorNumbers()
        {
            string[] ret = new string[pcsreflist.Count];
            for (int i = 0; i < pcsreflist.Count; i++) ret[i] = pcsreflist[i].id;
            return ret;
        }

        // returns the port of the talkgroup in the list entry
        public string GetXTGName(string tg)
        {
            for (int i = 0; i < xtglist.Count; i++)
            {
                // Only the argument is trimmed and upper-cased, so a stored name matches only if
                // it is already upper case without padding. This returns the trimmed port field,
                // or " " when nothing matches.
                if (xtglist[i].name == tg.Trim().ToUpper()) return xtglist[i].port.Trim();
            }
            return " ";
        }

        // returns a string array with all entrys of the talkgroup number list
        public string[] getXTGNumbers()
        {
            string[] ret = new string[xtglist.Count];
            for (int i = 0; i < xtglist.Count; i++) ret[i] = xtglist[i].name;
            return ret;
        }
    }
}
