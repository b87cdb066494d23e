// Stands in for beep.exe, the PC speaker's helper program: the console's beep alerts (LivePlayerMenu.Monitoring.cs bwBeep_DoWork,
// LivePlayerMenu.AlertsAndRecorders.cs DoPlaySound) start it with one number, the beep's rate or frequency (Hz), once for each beep they
// want. It beeps that and exits.
using System;

static class Beep
{
    static void Main(string[] args)
    {
        Console.Beep(int.Parse(args[0]), 300);
    }
}
