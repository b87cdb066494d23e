// Host of the card-reader controller: one window holding AVM600UserControl.Main.
using System;
using System.Windows;

namespace AVM600
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new Application().Run(new Window { Title = "AVM600", Content = new AVM600UserControl.Main() });
        }
    }
}
