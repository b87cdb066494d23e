/*
 * Drives a media server over a duplex WCF channel: the constructor opens a client whose callbacks
 * come back into this object, and the two play routines read device rows from MySQL and ask the
 * server to play each one. The channel sits in a static field, so all instances share one proxy
 * and the most recently built one wins. Before each PlayByDeviceId call, the play routines pass
 * through RebuildFaultedProxy, so a faulted channel is replaced rather than failing every
 * remaining row.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Diagnostics;
using System.Data;
using DORSAZAViewer3.MediaServer_DORSAZA;

namespace BriteTro
{
    public class AVMediaServerClient : IMediaServerCallback
    {
        MELBETRA.NVRSystem.DataAccessLibrary.MySQL_DataAccess da = new MELBETRA.NVRSystem.DataAccessLibrary.MySQL_DataAccess();
        /// <summary>
        /// Shared by every instance; each constructor call or rebuild overwrites it.
        /// </summary>
        static MediaServerClient proxy = null;

        public AVMediaServerClient()
        {
            try
            {
                // If this throws, the error is only logged and proxy keeps its earlier value,
                // which may be null.
                proxy = new MediaServerClient(new InstanceContext(this));
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.StackTrace);
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.Source);
            }
        }

        /// <summary>
        /// The server invokes this through the InstanceContext that wraps this object; it only logs
        /// the id and state.
        /// </summary>
        public void StreamingStateChanged(MELBETRA.NVR.Service.DeviceStreamInfo streamInfo)
        {
            Debug.WriteLine(string.Format("WCF Client Retrived DeviceId={0}, State={1}", streamInfo.DeviceId, streamInfo.State));
        }

        public void StartMediaServer()
        {
            if (proxy == null)
            {
                proxy = new MediaServerClient(new InstanceContext(this));
            }

            // Picks enabled devices whose StreamingURL is still null; the format string has no
            // placeholders, so the text is used as written.
            string strSQL = string.Format("SELECT * FROM avmediaserver " +
                "AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                "LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id " +
                "WHERE FlagEnabled = '1' AND StreamingURL IS NULL");
            DataTable dt = da.GetInfoData(strSQL).Tables[0];

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // A failure for one device is logged with its DeviceId and SourceIp, and the loop
                // carries on with the next row.
                try
                {
                    RebuildFaultedProxy();
                    proxy.PlayByDeviceId(row["DeviceId"].ToString());
                }
                catch (Exception)
                {
                    Debug.WriteLine(string.Format("Retry Id = {0}, ip = {1}", row["DeviceId"].ToString(), row["SourceIp"].ToString()));
                }
            }
        }

        /// <summary>
        /// A faulted channel fails every later call, so it is replaced before the next play call.
        /// </summary>
        private void RebuildFaultedProxy()
        {
            if (proxy.State == CommunicationState.Faulted)
            {
                // Abort is used rather than Close because Close on a faulted channel throws.
                proxy.Abort();
                proxy = new MediaServerClient(new InstanceContext(this));
            }
        }

        /// <summary>
        /// These three use the proxy as it stands, without the faulted check, so it must exist and
        /// be usable.
        /// </summary>
        public void StartMonitor()
        {
            proxy.Subscribe();
        }
        public void StopMonitor()
        {
            proxy.Unsubscribe();
        }
        public void ShutDownMediaServer()
        {
            proxy.Shutdown();
        }

        #region Check if Camera plays in Media Server. (If not, retry)
        public void CheckMediaServer()
        {
            Debug.WriteLine("Check Media Server Started.");

            // Unlike StartMediaServer, this has no FlagEnabled filter or joins, and it skips rows
            // whose StreamingPort is '-1'.
            string strSQL = string.Format("SELECT * FROM avmediaserver " +
                "WHERE StreamingURL IS NULL" +
                " AND StreamingPort != '-1'");
            DataTable dt = da.GetInfoData(strSQL).Tables[0];

            Debug.WriteLine(string.Format("Get new Cameras Count -> {0}.", dt.Rows.Count));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                try
                {
                    Debug.WriteLine(string.Format("Try play Device -> {0}.", row["DeviceId"].ToString()));
                    // Unlike StartMediaServer, this never creates a missing proxy, so it needs the
                    // proxy to exist already.
                    RebuildFaultedProxy();
                    proxy.PlayByDeviceId(row["DeviceId"].ToString());
                }
                catch (Exception e)
                {
                    Debug.WriteLine(string.Format("Error -> {0}.", e.Message.ToString()));
                    Debug.WriteLine(string.Format("Error -> {0}.", e.StackTrace.ToString()));
                }
            }
            Debug.WriteLine("Check Media Server Ended.");
        }
        #endregion
    }
}
