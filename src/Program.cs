/*
 * Sets the shared running flag before the window starts its workers, then runs it.
 */
using System;
using System.Windows.Forms;

namespace DV4MF2
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            statics.running = true;
            Application.Run(new Form1());
        }
    }
}
