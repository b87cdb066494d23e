namespace MelbeTra.NVR.AddIn.Controller
{
    /// <summary>
    /// Commands of VLC's telnet/VLM interface; the packet is the lower-case name.
    /// </summary>
    public enum VlmCommand
    {
        New,
        Setup,
        Show,
        Del,
        Control,
        Load,
        Save,
        Help,
        Quit,
        Shutdown
    }
}

namespace DORSAZA.Util
{
    /// <summary>
    /// Muxers of a VLM broadcast output.
    /// </summary>
    public enum MuxType
    {
        TS,
        PS,
        MP4
    }

    /// <summary>
    /// A VLM media instance's state, as "show" reports it.
    /// </summary>
    public enum InstanceState
    {
        Unknow,
        Playing,
        Paused,
        Stopped
    }
}
