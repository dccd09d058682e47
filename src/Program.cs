using System;
using System.Windows.Forms;

namespace GeneradorCircuitos
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Principal());
        }
    }
}
