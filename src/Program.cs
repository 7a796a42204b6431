/*
 * Runs the message loop on a TorlaTix window until that window closes.
 */
using System;
using System.Windows.Forms;

namespace TorlaTix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new TorlaTix());
        }
    }
}
