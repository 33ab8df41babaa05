/*
 * Builds the main window with fixed-position controls, creates the list holder and the QRZ client,
 * and polls both from a 500 ms timer on the UI thread. Each tick checks whether the lists are
 * ready or the wait has run out, fills the master and talkgroup boxes once, and picks up the
 * result of a photo look-up. Selection and Enter handlers turn names into addresses and back
 * through the list holder. Closing stops the timer, clears the shared running flag and stops the
 * QRZ client.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace DV4MF2
{
    // main window: starts the list download and the QRZ look-up and shows what they give
    class Form1 : Form
    {
        private reflisten rl;
        private QrzClient qrz;
        private Timer timer = new Timer();
        private int ticks = 0;
        private bool listsdone = false;

        private ComboBox cbKind = new ComboBox();
        private ComboBox cbRefl = new ComboBox();
        private ComboBox cbModule = new ComboBox();
        private Label lbReflName = new Label();
        private ComboBox cbMaster = new ComboBox();
        private TextBox tbMasterIP = new TextBox();
        private ComboBox cbTG = new ComboBox();
        private Label lbTGName = new Label();
        private TextBox tbHeard = new TextBox();
        private Label lbHeard = new Label();
        private TextBox tbCall = new TextBox();
        private Button btCall = new Button();
        private PictureBox pbPic = new PictureBox();
        private Label lbPic = new Label();
        private Label lbStatus = new Label();

        public Form1()
        {
            Text = "DV4MF2";
            ClientSize = new Size(560, 330);
            Place(new Label { Text = "Reflector" }, 10, 10, 80);
            Place(cbKind, 90, 10, 70);
            Place(cbRefl, 170, 10, 100);
            Place(cbModule, 280, 10, 50);
            Place(lbReflName, 340, 10, 210);
            Place(new Label { Text = "Master" }, 10, 45, 80);
            Place(cbMaster, 90, 45, 180);
            Place(tbMasterIP, 280, 45, 150);
            Place(new Label { Text = "Talkgroup" }, 10, 80, 80);
            Place(cbTG, 90, 80, 180);
            Place(lbTGName, 280, 80, 270);
            Place(new Label { Text = "Heard" }, 10, 115, 80);
            Place(tbHeard, 90, 115, 180);
            Place(lbHeard, 280, 115, 270);
            Place(new Label { Text = "Callsign" }, 10, 150, 80);
            Place(tbCall, 90, 150, 100);
            Place(btCall, 200, 150, 70);
            Place(lbPic, 280, 150, 270);
            Place(pbPic, 90, 185, 180);
            Place(lbStatus, 10, 300, 540);
            pbPic.Height = 105;
            pbPic.SizeMode = PictureBoxSizeMode.Zoom;
            btCall.Text = "Show";
            cbKind.Items.AddRange(new object[] { "XRF", "REF", "DCS", "FCS", "PCS", "DMR+", "BM" });
            for (char c = 'A'; c <= 'Z'; c++) cbModule.Items.Add(c.ToString());
            lbStatus.Text = "Loading lists...";

            cbKind.SelectedIndexChanged += KindChanged;
            cbRefl.SelectedIndexChanged += ReflectorChanged;
            cbModule.SelectedIndexChanged += ReflectorChanged;
            // Masters and BM masters share one box, and GetMasterIP gives null for a name it does
            // not hold, so the ?? falls through to the BM master list.
            cbMaster.SelectedIndexChanged += (s, e) => tbMasterIP.Text = rl.GetMasterIP(cbMaster.Text) ?? rl.GetBMasterIP(cbMaster.Text);
            tbMasterIP.KeyDown += MasterIPKeyDown;
            cbTG.SelectedIndexChanged += (s, e) => lbTGName.Text = rl.GetXTGName(cbTG.Text);
            // On Enter the typed text comes back with a callsign after each known ID, for example
            // "#2620001 hello" becomes "#2620001/DL1ABC hello" when 2620001 belongs to DL1ABC.
            tbHeard.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) lbHeard.Text = rl.InsertCall(tbHeard.Text); };
            btCall.Click += (s, e) => qrz.showCall(tbCall.Text);
            // The timer is stopped first so no tick reads qrz after it is stopped; clearing
            // running tells the worker threads to end.
            FormClosing += (s, e) => { timer.Stop(); statics.running = false; qrz.Stop(); };

            // The handlers above read rl and qrz only when they fire; the timer starts last so its
            // first tick finds both set.
            rl = new reflisten();
            rl.loadAllLists();
            qrz = new QrzClient();
            timer.Interval = 500;
            timer.Tick += TimerTick;
            timer.Start();
        }

        private void Place(Control c, int x, int y, int w)
        {
            c.SetBounds(x, y, w, 25);
            // DropDownList lets the user only pick an item, so the Text values read by the
            // handlers are list entries or empty.
            if (c is ComboBox) ((ComboBox)c).DropDownStyle = ComboBoxStyle.DropDownList;
            Controls.Add(c);
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // wait about 15 seconds for the downloads, then fall back to the cache
            if (!listsdone && (rl.ListsAvailable() || ++ticks >= 30))
            {
                // Set at once so this block runs a single time. The || short-circuits, so ticks
                // only counts while the lists are missing: 30 ticks of 500 ms make the 15 seconds.
                listsdone = true;
                // Asked again because the block is also entered on timeout.
                if (rl.ListsAvailable()) lbStatus.Text = "Lists downloaded";
                else if (rl.LoadCacheLists()) lbStatus.Text = "Lists loaded from the cache";
                else lbStatus.Text = "Lists not available";
                cbMaster.Items.AddRange(rl.getMasters());
                cbMaster.Items.AddRange(rl.getBMasters());
                cbTG.Items.AddRange(rl.getXTGNumbers());
            }
            if (qrz.newpic)
            {
                Bitmap b = qrz.getPic();
                if (b != null)
                {
                    pbPic.Image = b;
                    lbPic.Text = qrz.piccall;
                }
            }
            else if (qrz.nopic)
            {
                // Reset here so the message is written once per report, not on every tick.
                qrz.nopic = false;
                pbPic.Image = null;
                lbPic.Text = "No picture found for " + qrz.piccall;
            }
        }

        private void KindChanged(object sender, EventArgs e)
        {
            // Stays null for a kind not in the switch, and then the reflector box is only emptied.
            string[] names = null;
            switch (cbKind.Text)
            {
                case "XRF": names = ReflectorIP.getXRFnames(); break;
                case "REF": names = ReflectorIP.getREFnames(); break;
                case "DCS": names = rl.getDCSreflectorNumbers(); break;
                case "FCS": names = rl.getFCSreflectorNumbers(); break;
                case "PCS": names = rl.getPCSreflectorNumbers(); break;
                case "DMR+": names = rl.getDMRreflectorNumbers(); break;
                case "BM": names = rl.getBMreflectorNumbers(); break;
            }
            // Clearing also drops the selection; Distinct keeps one of each, so DCS001, DCS001,
            // DCS002 shows as DCS001 and DCS002.
            cbRefl.Items.Clear();
            lbReflName.Text = "";
            // the DCS, FCS and PCS lists hold a reflector once for each module
            if (names != null) cbRefl.Items.AddRange(names.Distinct().ToArray());
        }

        /// <summary>
        /// Runs for a new reflector or a new module. DCS, FCS and PCS names need both, as a
        /// reflector has a name per module; DMR+ and BM use the reflector only, and XRF and REF
        /// show no name.
        /// </summary>
        private void ReflectorChanged(object sender, EventArgs e)
        {
            string r = cbRefl.Text;
            string m = cbModule.Text;
            switch (cbKind.Text)
            {
                case "DCS": lbReflName.Text = rl.GetDCSName(r, m); break;
                case "FCS": lbReflName.Text = rl.GetFCSName(r, m); break;
                case "PCS": lbReflName.Text = rl.GetPCSName(r, m); break;
                case "DMR+": lbReflName.Text = rl.GetDMRName(r); break;
                case "BM": lbReflName.Text = rl.GetBMName(r); break;
                default: lbReflName.Text = ""; break;
            }
        }

        private void MasterIPKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // A single space means the address is not a master, which is the cue to try the BM
            // masters.
            string name = rl.GetMasterName(tbMasterIP.Text);
            if (name == " ") name = rl.GetBMasterName(tbMasterIP.Text);
            // When name is in the box, selecting it raises SelectedIndexChanged, whose handler
            // writes that master's stored address back into the text box.
            cbMaster.SelectedItem = name;
        }
    }
}
