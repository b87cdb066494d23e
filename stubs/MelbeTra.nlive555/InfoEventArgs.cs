// Stands in for the nlive555 wrapper's InfoEventArgs: one metadata info string of a listened camera.
using System.ComponentModel;

namespace MelbeTra.nlive555.DORSAZA
{
    public class InfoEventArgs : CancelEventArgs
    {
        public InfoEventArgs(string info) { Info = info; }

        public string Info { get; private set; }
    }
}
