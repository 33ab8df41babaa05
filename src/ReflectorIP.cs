/*
 * Provides reflector name lists: XRF names come from the first word of each line of DV4MF2_xref.ip
 * in the working folder, or xref.ip if that file is missing, and REF names are generated as REF000
 * to REF075.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace DV4MF2
{
    static class ReflectorIP
    {
        public static string[] getXRFnames()
        {
            try
            {
                // Only FileNotFoundException leads to the fallback file; other read errors go to
                // the caller.
                StreamReader sr = new StreamReader("DV4MF2_xref.ip");
                // Trimming newlines first keeps leading and trailing blank lines out of the list;
                // a blank line in the middle gives an empty name.
                string[] lines = sr.ReadToEnd().Trim('\n').Split('\n');
                string[] names = new string[lines.Length];
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] words = lines[i].Split(new char[] { '\t', ' ' });
                    names[i] = words[0];
                }
                sr.Close();
                return names;
            }
            catch (FileNotFoundException)
            {
                try
                {
                    StreamReader sr = new StreamReader("xref.ip");
                    string[] lines = sr.ReadToEnd().Trim('\n').Split('\n');
                    string[] names = new string[lines.Length];
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string[] words = lines[i].Split(new char[] { '\t', ' ' });
                        names[i] = words[0];
                    }
                    sr.Close();
                    return names;
                }
                catch
                {
                    MessageBox.Show("No XReflector list file found in program folder!\r\n"
                        + "If you want to use XREF please create or copy\r\n"
                        + "a file DV4MF2_xref.ip or xref.ip to program path.\r\n\r\n"
                        + "Keine XReflector Liste im Dateipfad gefunden!\r\n"
                        + "Um XREF nutzen zu können bitte eine\r\n"
                        + "Datei DV4MF2_xref.ip oder xref.ip im Programmordner anlegen.",
                        "DV4MF2 - V" + Assembly.GetExecutingAssembly().GetName().Version,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }
            return null;
        }
        public static string[] getREFnames()
        {
            string[] s = new string[76];
            // PadLeft gives three digits: i = 7 gives "REF007", i = 75 gives "REF075".
            for (int i = 0; i < s.Length; i++) s[i] = "REF" + i.ToString().PadLeft(3, '0');
            return s;
        }
    }
}
