/*
 * Looks up a callsign on qrz.com in a background thread, fetches the photo named by the page's
 * og:image tag, re-encodes it as JPEG, XORs it with the repeating key scr and caches it under a
 * file name derived from the call. showCall only sets the shared field call; qrzloop polls it once
 * a second and runs getQrzComData, which calls savePIC and then sets newpic. The UI reads newpic
 * and calls getPic, which reverses the XOR. The fields call, piccall, buflen, buf and newpic are
 * shared between the UI thread and the lookup thread without locks.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.IO;
using System.Drawing;

namespace DV4MF2
{
    public class QrzClient
    {
        /// <summary>
        /// Runs qrzloop from construction until statics.running turns false.
        /// </summary>
        private Thread qrzthread;
        /// <summary>
        /// A call of length three or more asks qrzloop for a lookup; " " means idle.
        /// </summary>
        private string call = "";
        public string lastcall = "";
        public string piccall = "";
        public bool newpic = false;
        public bool nopic = false;
        public bool qthstringvalid = false;
        public string qthstring = "";
        /// <summary>
        /// Holds up to 1,000,000 downloaded photo bytes; buflen also serves as getPic's flag that a
        /// picture exists.
        /// </summary>
        private byte[] buf = new byte[1000000];
        private int buflen;
        /// <summary>
        /// Offsets added to each nibble in makePicFn, cycling over its 10 bytes.
        /// </summary>
        private byte[] fnscr = Encoding.ASCII.GetBytes("ABCDEFGHIJ");
        /// <summary>
        /// XOR key, repeated over the image bytes in savePIC and getPic.
        /// </summary>
        private byte[] scr = Encoding.ASCII.GetBytes("SCRAMBLE_KEY_PLACEHOLDER");

        public QrzClient()
        {
            qrzthread = new Thread(qrzloop);
            qrzthread.Name = "qrzWspr";
            qrzthread.Start();
        }
        /// <summary>
        /// Returns only after statics.running is false, since qrzloop checks it each second.
        /// </summary>
        public void Stop()
        {
            qrzthread.Join();
        }
        public void showCall(string c)
        {
            // Hamnet mode never looks anything up.
            if (statics.hamnetIPs) return;
            string cm = c.ToUpper().Replace('<', ' ').Replace('>', ' ').Replace('.',' ').Trim();
            // Calls with suffixes or prefixes such as "-" or "/" are ignored.
            if (cm.Contains("-") || cm.Contains("/")) return;
            lastcall = cm;
            // For a cached photo, buflen = 1 passes getPic's check and call = " " (length 1) keeps
            // qrzloop from looking up again.
            if (File.Exists(makePicFn(cm)))
            {
                buflen = 1;
                call = " ";
                piccall = cm;
                newpic = true;
            }
            else
            {
                // A call of two or fewer characters is stored but never looked up, because qrzloop
                // needs Length > 2.
                qthstringvalid = false;
                call = cm;
            }
        }
        /// <summary>
        /// Splits each byte into its high and low nibble and adds the next fnscr byte to each, so
        /// every input byte yields two output bytes. Example: 0x4B gives fnscr[0] + 4 and fnscr[1]
        /// + 11; the offsets wrap after five input bytes.
        /// </summary>
        private string makePicFn(string call)
        {
            byte[] cs = MGTools.StringToByteArray(call);
            byte[] b = new byte[cs.Length * 2];
            int bi = 0;
            int si = 0;
            for (int k = 0; k < cs.Length; k++)
            {
                int i = (cs[k] >> 4);
                int j = (cs[k] & 0x0f);
                b[bi++] = (byte)(i + fnscr[si++]);
                si %= fnscr.Length;
                b[bi++] = (byte)(j + fnscr[si++]);
                si %= fnscr.Length;
            }
            return Application.UserAppDataPath + "/cache/" + MGTools.ByteArrayToString(b) + ".chc";
        }
        public Bitmap getPic()
        {
            // buflen is 0 until a lookup or showCall has found a picture; then null is returned.
            if (buflen > 0)
            {
                // Cleared before reading, so a missing file still stops further polling for this
                // picture.
                newpic = false;
                string fn = makePicFn(piccall);
                if (File.Exists(fn))
                {
                    using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(fn)))
                    {
                        using (MemoryStream ms2 = new MemoryStream())
                        {
                            int c = 0;
                            // XOR with the same key, restarting at index 0, restores the JPEG
                            // bytes that savePIC wrote.
                            for (int i = 0; i < ms.Length; i++)
                            {
                                int x = ms.ReadByte();
                                if (x >= 0 && x <= 255)
                                {
                                    byte b = (byte)(x ^ scr[c]);
                                    ms2.WriteByte(b);
                                    c = (c + 1) % scr.Length;
                                }
                            }
                            // read from the start of ms2, and copied, as ms2 is disposed when
                            // this block ends
                            ms2.Position = 0;
                            using (Bitmap bm = new Bitmap(ms2)) return new Bitmap(bm);
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Decodes any format Bitmap accepts, saves it again as JPEG, XORs it with scr and writes
        /// it to the makePicFn path. Returns false on any failure.
        /// </summary>
        private bool savePIC(string piccall, byte[] buf, int buflen)
        {
            try
            {
                // The cache folder is created on first use.
                if (!Directory.Exists(Application.UserAppDataPath + "/cache")) Directory.CreateDirectory(Application.UserAppDataPath + "/cache");
                using (MemoryStream ms = new MemoryStream(buf, 0, buflen))
                {
                    using (Bitmap bm = new Bitmap(ms))
                    {
                        using (MemoryStream ms2 = new MemoryStream())
                        {
                            bm.Save(ms2, System.Drawing.Imaging.ImageFormat.Jpeg);
                            ms2.Position = 0;
                            using (MemoryStream ms3 = new MemoryStream())
                            {
                                int c = 0;
                                for (int i = 0; i < ms2.Length; i++)
                                {
                                    int x = ms2.ReadByte();
                                    if (x >= 0 && x <= 255)
                                    {
                                        byte b = (byte)(x ^ scr[c]);
                                        ms3.WriteByte(b);
                                        c = (c + 1) % scr.Length;
                                    }
                                }
                                File.WriteAllBytes(makePicFn(piccall), ms3.ToArray());
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // data that is no picture, or a cache file that can't be written
                return false;
            }
        }
		
        private void qrzloop()
        {
            while (statics.running)
            {
                // The field is copied first, so the CompareExchange below sees the value that was
                // looked up.
                if (call.Length > 2)
                {
                    string c = call;
                    // nopic is set true both when the page fails and when it has no usable photo.
                    nopic = !getQrzComData();
                    // a call that showCall set during the lookup stays for the next round
                    Interlocked.CompareExchange(ref call, " ", c);
                }
                Thread.Sleep(1000);
            }
        }
        private bool getQrzComData()
        {
            bool ok = true;
            string h = "";
            // The call is read once when the lookup starts, as showCall can overwrite it at any
            // time from another thread, and the photo is cached under that call.
            string c = call;
            // A failed request leaves h empty, so no og:image is found and ok ends false.
            string url = "http://www.qrz.com/db/" + c;

            // Set before the download so getPic later reads the file cached for this call.
            piccall = c;

            HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
            myReq.Timeout = 5000;
            try
            {
                using (HttpWebResponse myResp = (HttpWebResponse)myReq.GetResponse())
                {
                    using (Stream rs = myResp.GetResponseStream())
                    {
                        byte[] buf = new byte[5000];
                        int r;
                        while ((r = rs.Read(buf, 0, buf.Length)) > 0)
                        {
                            // only the bytes that this read gave
                            h += MGTools.ByteArrayToString(buf.Take(r).ToArray());
                            Thread.Sleep(10);
                        }
                    }
                }
            }
            catch (Exception)
            {
                ok = false;
            }

            string s = "<meta property=\"og:image\" content=\"";
            int p = h.IndexOf(s);
            // The photo URL runs from the end of the og:image prefix to the next "\" />".
            if (p > 0)
            {
                p += s.Length;
                int p2 = h.Substring(p).IndexOf("\" />");
                if (p2 > 0)
                {
                    HttpWebRequest myReq2 = (HttpWebRequest)WebRequest.Create(h.Substring(p, p2));
                    myReq2.Timeout = 5000;
                    try
                    {
                        using (HttpWebResponse myResp = (HttpWebResponse)myReq2.GetResponse())
                        {
                            using (Stream rs = myResp.GetResponseStream())
                            {
                                byte[] buf = new byte[1000];
                                // Reset so savePIC and getPic only see this download's bytes.
                                buflen = 0;
                                int r;
                                while (buflen < this.buf.Length && (r = rs.Read(buf, 0, buf.Length)) > 0)
                                {
                                    // Ending the program aborts the download, so Stop does not
                                    // wait for it.
                                    if (!statics.running) return false;
                                    for (int i = 0; i < r; i++)
                                    {
                                        this.buf[buflen++] = buf[i];
                                        // Data beyond one megabyte is not read: the break leaves
                                        // this loop and the outer loop stops.
                                        if (!(buflen < this.buf.Length)) break;
                                    }
                                    Thread.Sleep(10);
                                }
                                // Saved under c, not the current call, which may already have
                                // changed.
                                ok = savePIC(c, this.buf, buflen);
                                if (ok) newpic = true; // only once the cache file that getPic reads is written
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("QRZ.com JPG  error: " + ex.ToString() + "\n");
                        ok = false;
                        // When statics.os is 1, the external mozroots process is started with
                        // these arguments after a photo error.
                        if (statics.os == 1) System.Diagnostics.Process.Start("mozroots", "--import --ask-remove --quiet");
                    }
                }
            }
            else ok = false;
            return ok;
        }
    }
}
