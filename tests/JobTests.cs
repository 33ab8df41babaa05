/*
 * xUnit tests that point statics.listserver at a local HTTP server, wait for the downloads by
 * polling and check the lookups, the cache fallback, the ID to callsign step, the XRF and REF
 * names and the QRZ photo path. They change process-wide state (list server, running flag, HAMNET
 * mode, default web proxy, current directory), so each test sets what it needs and puts back what
 * others rely on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DV4MF2.Tests
{
    // needs the stand-in server of stubs/ on its default port: python3 stubs/server.py
    public class JobTests
    {
        private const string standin = "http://127.0.0.1:8099/";
        private const string nowhere = "http://127.0.0.1:1/"; // nothing listens there

        /// <summary>
        /// Polls at most 1000 times 10 ms, about 10 seconds, and returns quietly on timeout, so the
        /// asserts that follow report the failure.
        /// </summary>
        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++) Thread.Sleep(10);
        }

        private static reflisten Download()
        {
            // Set before the list holder is made; the statics address methods join listserver at
            // call time, so the DMR list is read from the server base followed by lists/dmr.txt.
            statics.listserver = standin + "lists/";
            reflisten rl = new reflisten();
            rl.loadAllLists();
            Until(rl.ListsAvailable);
            return rl;
        }

        // what the lists of stubs/lists/ give
        private static void AssertLookups(reflisten rl)
        {
            Assert.Equal(new[] { "4001", "4002", "4003" }, rl.getDMRreflectorNumbers());
            Assert.Equal("Alpha Net", rl.GetDMRName("4001")); // first word dropped
            Assert.Equal("Charlie", rl.GetDMRName("4003"));
            Assert.Equal(new[] { "4100", "4101" }, rl.getBMreflectorNumbers());
            Assert.Equal("World Wide", rl.GetBMName("4101"));
            Assert.Equal(new[] { "Master-North", "Master-South" }, rl.getMasters());
            // Lookups by name and number ignore surrounding spaces and case, so " master-south "
            // finds Master-South.
            Assert.Equal("192.0.2.20", rl.GetMasterIP(" master-south "));
            Assert.Equal("Master-North", rl.GetMasterName("192.0.2.10"));
            Assert.Equal(new[] { "BM-2621", "BM-2622" }, rl.getBMasters());
            Assert.Equal("198.51.100.2", rl.GetBMasterIP("BM-2622"));
            Assert.Equal("BM-2621", rl.GetBMasterName("198.51.100.1"));
            Assert.Equal(new[] { "DCS001", "DCS001", "DCS002" }, rl.getDCSreflectorNumbers()); // no header
            Assert.Equal("Bravo Group", rl.GetDCSName("DCS001", "B"));
            Assert.Equal(new[] { "FCS001", "FCS002" }, rl.getFCSreflectorNumbers());
            Assert.Equal("Fusion Bravo", rl.GetFCSName("FCS002", "B"));
            Assert.Equal(new[] { "PCS001", "PCS001" }, rl.getPCSreflectorNumbers());
            Assert.Equal("P25 Bravo", rl.GetPCSName("PCS001", "D"));
            Assert.Equal(new[] { "91", "262", "9999999" }, rl.getXTGNumbers());
            Assert.Equal("GermanyDL", rl.GetXTGName(" 262 "));
            Assert.Equal("DL2XYZ", rl.GetCall("2620002"));
        }

        [Fact]
        public void Lists_are_downloaded_and_looked_up()
        {
            reflisten rl = Download();
            Assert.True(rl.ListsAvailable());
            AssertLookups(rl);
        }

        [Fact]
        public void Unknown_entries_are_not_found()
        {
            reflisten rl = Download();
            // Unknown names come back as a single space and unknown addresses or IDs as null;
            // Form1 tests for these values.
            Assert.Equal(" ", rl.GetDMRName("4999"));
            Assert.Equal(" ", rl.GetBMName("4001"));
            Assert.Null(rl.GetMasterIP("BM-2621"));
            Assert.Null(rl.GetBMasterIP("Master-North"));
            Assert.Equal(" ", rl.GetMasterName("198.51.100.1"));
            Assert.Equal(" ", rl.GetDCSName("DCS001", "C")); // the module must match too
            Assert.Equal(" ", rl.GetXTGName("999"));
            Assert.Null(rl.GetCall("1"));
        }

        [Fact]
        public void Lists_are_read_back_from_the_cache_without_the_server()
        {
            // The download leaves the cache that the second instance reads; with nothing
            // listening, LoadCacheLists must give the same lookups without waiting.
            Download();
            statics.listserver = nowhere + "lists/";
            reflisten rl = new reflisten();
            rl.loadAllLists();
            Assert.True(rl.LoadCacheLists());
            AssertLookups(rl);
        }

        [Fact]
        public void Ids_become_callsigns()
        {
            reflisten rl = Download();
            Assert.Equal("G0AAA", rl.GetCall("2350003"));
            // 2620001 is a known ID and gets "/DL1ABC" appended, while #1 stays as it is because
            // ID 1 has no callsign.
            Assert.Equal("#2620001/DL1ABC hello #1 x\r\n", rl.InsertCall("#2620001 hello #1 x\r\n"));
        }

        [Fact]
        public void Reflector_names()
        {
            // ReflectorIP reads its files from the current directory, which is restored in finally
            // so later tests are unaffected.
            string cwd = Directory.GetCurrentDirectory();
            string dir = Path.Combine(Path.GetTempPath(), "dv4mf2-xref");
            Directory.CreateDirectory(dir);
            try
            {
                Directory.SetCurrentDirectory(dir);
                File.Delete("DV4MF2_xref.ip");
                // Tab and space both separate name and address; DV4MF2_xref.ip is deleted first so
                // xref.ip is read, and once written it takes precedence.
                File.WriteAllText("xref.ip", "XRF010\t192.0.2.1\nXRF011 192.0.2.2\n");
                Assert.Equal(new[] { "XRF010", "XRF011" }, ReflectorIP.getXRFnames());
                File.WriteAllText("DV4MF2_xref.ip", "XRF020\t192.0.2.3\n");
                Assert.Equal(new[] { "XRF020" }, ReflectorIP.getXRFnames());
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
            string[] refs = ReflectorIP.getREFnames();
            // REF names need no file: 76 names, REF000 to REF075.
            Assert.Equal(76, refs.Length);
            Assert.Equal("REF000", refs[0]);
            Assert.Equal("REF075", refs[75]);
        }

        private static void WithQrz(string proxy, Action<QrzClient> job)
        {
            // The default proxy sends the client's web requests to the given address; running is
            // set before the client is made so its threads keep going, and finally ends them even
            // when the job throws.
            WebRequest.DefaultWebProxy = new WebProxy(proxy);
            statics.running = true;
            QrzClient qrz = new QrzClient();
            try
            {
                job(qrz);
            }
            finally
            {
                statics.running = false;
                qrz.Stop();
            }
        }

        [Fact]
        public void A_photo_is_looked_up_cached_scrambled_and_read_back()
        {
            string cache = Application.UserAppDataPath + "/cache";
            // Emptying the photo cache forces the first look-up to go to the server.
            if (Directory.Exists(cache)) Directory.Delete(cache, true);
            WithQrz(standin, qrz =>
            {
                qrz.showCall("DL9ZZZ");
                Until(() => qrz.piccall == "DL9ZZZ");
                // The second call comes while the first is still running; angle brackets are
                // dropped and the call upper-cased, giving DL1ABC.
                qrz.showCall("<dl1abc>"); // while DL9ZZZ is still looked up
                Until(() => qrz.newpic);
                Assert.Equal("DL1ABC", qrz.piccall);
                using (Bitmap b = qrz.getPic()) Assert.Equal(32, b.Width);
            });
            byte[] chc = File.ReadAllBytes(Directory.GetFiles(cache).Single());
            // FF D8 is the JPEG start marker, so the cached file must not start with it; Single
            // also demands exactly one cached file.
            Assert.False(chc[0] == 0xFF && chc[1] == 0xD8); // no plain JPEG
            WithQrz(nowhere, qrz =>
            {
                qrz.showCall("DL1ABC");
                // With no reachable server, newpic is true at once, so the cached photo is read
                // without waiting.
                Assert.True(qrz.newpic);
                using (Bitmap b = qrz.getPic()) Assert.Equal(24, b.Height);
            });
        }

        [Fact]
        public void Calls_without_a_photo_or_not_to_be_looked_up()
        {
            WithQrz(standin, qrz =>
            {
                qrz.showCall("DL9ZZZ");
                Until(() => qrz.nopic);
                Assert.True(qrz.nopic);
                Assert.False(qrz.newpic);
                qrz.showCall("DL1ABC/P");
                qrz.showCall("DL1ABC-5");
                statics.hamnetIPs = true;
                qrz.showCall("DL1ABC");
                statics.hamnetIPs = false;
                // Calls with /P or -5 and any call in HAMNET mode are not taken up, so lastcall
                // stays DL9ZZZ; hamnetIPs is reset at once because it is shared.
                Assert.Equal("DL9ZZZ", qrz.lastcall);
            });
        }
    }
}
