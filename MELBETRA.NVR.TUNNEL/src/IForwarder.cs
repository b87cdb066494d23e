/*
 * Contract for starting, stopping and restarting the SSH tunnels to one NVR, identified by its IP
 * and port.
 */
using System.Data.Odbc;

namespace MELBETRA.NVR.TUNNEL
{
    public interface IForwarder
    {
        /// <summary>先執行關閉，在啟動</summary>
        bool Refresh(OdbcConnection conn, string serverIP, int serverPort);

        /// <summary>啟動 PLink 程式</summary>
        bool Start(OdbcConnection conn, string serverIP, int serverPort);

        /// <summary>關閉 PLink 程式</summary>
        bool Stop(string serverIP, int serverPort);
    }
}
