/*
 * Runs SSH port-forwarding tunnels to a remote NVR by launching plink.exe child processes. Start
 * looks up the NVR by IP and port over ODBC and rewrites its avmediaserver rows so each device
 * points at a loopback port. It then splits the forwards into groups of eight and runs one plink
 * process per group on its own thread. Processes and their ManualResetEvents are kept in static
 * dictionaries keyed "{ip}_{port}_{group}", shared by every instance and guarded by syncObject.
 * Stop kills the processes under those keys, and Refresh is Stop followed by Start.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace MELBETRA.NVR.TUNNEL
{
    public class Forwarder : IForwarder
    {
        /// <summary>Instance 最大數量</summary>
        private const int INSTANCE_CPACITY = 8;
        /// <summary>SSH 連線密碼</summary>
        private const string CONNECT_SSH_PWD = "SSH_PASSWORD_PLACEHOLDER";
        /// <summary>保存 PLINK 程式實例</summary>
        static Dictionary<string, Process> lstPlinkInstance = new Dictionary<string, Process>(10);
        /// <summary>同步鎖</summary>
        static object syncObject = new object();
        /// <summary>
        /// Serialises whole Start calls so two starts cannot interleave their database updates and
        /// group loops; syncObject only guards the dictionaries.
        /// </summary>
        static object syncMethod = new object();
        /// <summary>
        /// One event per tunnel key. PLink sets it once plink's first output is handled, or once
        /// the process is found already exited, which releases the waiting Start loop.
        /// </summary>
        static Dictionary<string, ManualResetEvent> lstMRE = new Dictionary<string, ManualResetEvent>(10);

        #region 建構子
        public Forwarder()
        {
            // Both dictionaries are static and created at declaration, so these checks only
            // rebuild a dictionary that was set to null; every instance shares them.
            if (Forwarder.lstPlinkInstance == null)
                Forwarder.lstPlinkInstance = new Dictionary<string, Process>(10);

            if (Forwarder.lstMRE == null)
                Forwarder.lstMRE = new Dictionary<string, ManualResetEvent>(10);
        }
        #endregion

        #region 公開 method

        public bool Refresh(OdbcConnection conn, string serverIP, int serverPort)
        { 
            try
            { 
                // Stop returns true on every path shown, so Start runs whenever Stop does not
                // throw; any exception, including database errors from Start, becomes false.
                if ( Stop(serverIP, serverPort) == true)
                {
                    return Start(conn, serverIP, serverPort); 
                }
                  
                return false;
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
                return false;
            } 
        }

        /// <summary>PLInk process</summary>
        private void PLink(DataTable dt, string serverIP, int serverPort, string mreKey)
        {  
            // plink.exe is looked up beside this assembly, and that folder is also the working
            // directory.
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            Process myProcess = new Process();

            /*啟動子程序的資訊，並儲存於 StartInfo */
            myProcess.StartInfo.FileName = Path.Combine(dir, @"plink.exe");

            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.WorkingDirectory = dir;

            Debug.WriteLine($"SSH : Location -> {dir}");

            // Both streams are redirected so the method can read plink's first output and answer a
            // prompt through standard input.
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.StartInfo.RedirectStandardInput = true;

            StringBuilder strArgsString = new StringBuilder($" -ssh MELBETRA@{serverIP} -P {serverPort} -A -pw {CONNECT_SSH_PWD} ");
            myProcess.StartInfo.WorkingDirectory = dir; 

            // The password is masked before logging; the rest of the command line is written as
            // is.
            Debug.WriteLine($"SSH : init args -> {strArgsString.ToString().Replace(CONNECT_SSH_PWD, "****")}");
             
            foreach(DataRow dr in dt.Rows)
            { 
                // Only enabled rows become forwards: a row with SourcePort 5803 and RemotePort 554
                // adds " -L 5803:<RemoteIP>:554 ", binding local port 5803 to that device through
                // the SSH server.
                if (Convert.ToBoolean(dr["flagEnabled"]))
                    strArgsString.Append($" -L {dr["SourcePort"]}:{dr["RemoteIP"]}:{dr["RemotePort"]} ");
            } 
            
            Debug.WriteLine($"SSH : full args -> {strArgsString.ToString().Replace(CONNECT_SSH_PWD, "****")}");

            myProcess.StartInfo.Arguments = strArgsString.ToString();

            myProcess.Start();

            // The map entry is replaced so Stop finds this process under its group key.
            lock (syncObject)
            {
                /// 先從 Dictionary 中刪除該元素
                if (Forwarder.lstPlinkInstance.ContainsKey(mreKey))
                    Forwarder.lstPlinkInstance.Remove(mreKey);

                /// 在新增
                Forwarder.lstPlinkInstance.Add(mreKey, myProcess);
            }

            Debug.WriteLine($"Plink: Started!");

            // 先新增 string Builder 資料結構
            StringBuilder strInputBf = new StringBuilder();

            /// 設定 PLINK 自動輸出
            myProcess.StandardInput.AutoFlush = true;

            // If plink already exited, the else branch still sets the event so Start's WaitOne
            // does not block forever.
            if (!myProcess.HasExited)
            {
                // Peek returns -1 when nothing is available, so this loop reads only what plink
                // has written so far and does not block.
                while (myProcess.StandardOutput.Peek() > 0)
                {
                    char ch = Convert.ToChar(myProcess.StandardOutput.Read());
                    strInputBf.Append(ch);
                }

                /// 轉換成小寫
                string strTemp = strInputBf.ToString().ToLower();

                // A "(y/n)" prompt, such as plink asking to store an unknown host key, is answered
                // with y so the connection goes on; either way the buffered output is discarded.
                if (strTemp.Contains("(y/n)"))
                {
                    myProcess.StandardInput.WriteLine("y");

                    myProcess.StandardOutput.DiscardBufferedData();
                }
                else
                    myProcess.StandardOutput.DiscardBufferedData();

                strInputBf.Remove(0, strInputBf.Length);

                /// MRE 改變至 signaled state (可以使用資源狀態)
                lstMRE[mreKey].Set();  
                // Start is released just before this call; the thread then blocks here for the
                // life of the plink process, until it exits or Stop kills it.
                myProcess.WaitForExit();
            }
            else
                lstMRE[mreKey].Set();
        }

        /// <summary>啟動 PLink 程式</summary> 
        public bool Start(OdbcConnection conn, string serverIP, int serverPort)
        {
            lock(syncMethod)
            {
                // A host containing whitespace or a double quote is refused, because the IP is
                // placed unquoted into plink's argument string and would split it.
                if (!string.IsNullOrEmpty(serverIP) && serverIP.IndexOfAny(new[] { ' ', '\t', '\r', '\n', '"' }) >= 0)
                    return false;

                /// 先啟用把所有 Tunnels 關閉
                this.Stop(serverIP, serverPort);

                // The "?" placeholders are positional in ODBC, so the order of the parameters
                // below matters. If no row matches, ExecuteScalar returns null and Convert.ToInt32
                // gives 0.
                String strSQLSel = @"SELECT nvr_id  FROM remote_nvr_info where nvr_ip = ? and nvr_port = ?";

                // The connection is opened only if it is closed, and it is closed again once the
                // rows are read.
                if (conn.State == System.Data.ConnectionState.Closed) conn.Open();

                int NvrId = 0;

                /// 新增 temptable
                DataTable dt = new DataTable();

                /// 新增一個 odbc command
                OdbcCommand cmd = new OdbcCommand(strSQLSel);

                /// 新增 command 屬性
                cmd.CommandType = System.Data.CommandType.Text;

                /// cmd 新增 connection
                cmd.Connection = conn;

                cmd.Parameters.AddWithValue("@nvr_ip", (object)serverIP ?? string.Empty);
                cmd.Parameters.AddWithValue("@nvr_port", serverPort.ToString());

                /// 查詢目標站台的 ID 
                NvrId = Convert.ToInt32(cmd.ExecuteScalar());

                cmd.Parameters.Clear();

                string strUpddateSQL = String.Format(@"UPDATE avmediaserver set RemoteIP = SourceIP , RemotePort=SourcePort WHERE SourceIP <> '127.0.0.1' and NvrId = {0}", NvrId);
                string strUpddateSQL1 = String.Format(@"UPDATE avmediaserver set SourceIP='127.0.0.1' , SourcePort=(DeviceId+5800) WHERE SourceIP <> '127.0.0.1'  and NvrId = {0} ", NvrId);
                string strSQLSel2 = String.Format(@"SELECT DeviceId, SourceIP, SourcePort, flagEnabled , RemoteIP, RemotePort FROM avmediaserver WHERE SourceIP = '127.0.0.1' and NvrId = {0}", NvrId);
 
                 cmd.CommandText = strUpddateSQL;
     
                 cmd.ExecuteNonQuery();
 
                 cmd.CommandText = strUpddateSQL1;
   
                 cmd.ExecuteNonQuery();

                //傳回已經被 update 的資料
                OdbcDataAdapter adpt = new OdbcDataAdapter(strSQLSel2, conn);

                /// 填滿所有的 DataTable
                adpt.Fill(dt);

                /// 關閉連線
                conn.Close();
                int iCount = 0;

                /// Clone 舊 DataTable 新 Table 結構跟舊的一樣
                DataTable dt2 = null;

                // dt2 copies only the schema; it is refilled for each group and handed to that
                // group's PLink thread.
                dt2 = dt.Clone();

                if (dt.Rows.Count > 0)
                {
                    // 先定義一個型態
                    ThreadStart newTask = null;

                    // 放入同步鎖
                    string key = $"{serverIP}_{serverPort}_{iCount}";
                  
                    lock (syncObject)
                    {
                        /// 先從 Dictionary 中刪除該元素
                        if (Forwarder.lstMRE.ContainsKey(key))
                            Forwarder.lstMRE.Remove(key);

                        /// 在新增
                        Forwarder.lstMRE.Add(key, new ManualResetEvent(false));
                    }

                    bool bIsDone = false;

                    do
                    {
                        dt2.Rows.Clear();
                        dt2.AcceptChanges();

                        // Copies the next group of up to eight rows: with 20 rows, passes 0, 1 and
                        // 2 take rows 0–7, 8–15 and 16–19, and pass 3 finds none and ends the
                        // loop.
                        for (int i = 0; i < INSTANCE_CPACITY; i++)
                        {
                            if ((iCount * INSTANCE_CPACITY + i) < dt.Rows.Count)
                                dt2.Rows.Add(dt.Rows[(iCount * INSTANCE_CPACITY) + i].ItemArray);

                            else
                                break;
                        }

                        dt2.AcceptChanges();

                        iCount++;

                        if (dt2.Rows.Count <= 0)
                            bIsDone = true;

                        else
                        {
                            // iCount was already incremented, so subtracting one gives the group's
                            // own index: keys _0, _1 and _2 in the example above.
                            key = $"{serverIP}_{serverPort}_{iCount - 1}";

                            lock (syncObject)
                            {
                                if (Forwarder.lstMRE.ContainsKey(key))
                                    Forwarder.lstMRE.Remove(key);

                                Forwarder.lstMRE.Add(key, new ManualResetEvent(false));
                            }

                            // Copied to a local so the lambda captures this group's key rather
                            // than the variable that later changes.
                            string taskKey = key;
                            newTask = () => { this.PLink(dt2, serverIP, serverPort, taskKey);};  

                            Thread t = new Thread(newTask);
  
                            t.Start();



                            // Waiting here is what lets dt2 be shared: PLink builds its arguments
                            // from dt2 before it sets the event, so clearing dt2 on the next pass
                            // cannot change that thread's forwards.
                            lstMRE[key].WaitOne();
                            lstMRE[key].Reset();
                        }
                    } while (!bIsDone);
                }

                // Returns true whenever no exception escapes, including when the NVR has no
                // loopback rows and no tunnel is started.
                return true;                
            } 
        }

        /// <summary>關閉 PLink 程式</summary>
        public bool Stop(string serverIP, int serverPort)
        { 
            // Only group keys 0 to 4 are checked, so at most five groups (40 forwards) per IP and
            // port are stopped.
            lock (syncObject)
            {
                /// 用來辨識程式是否有關閉
                string key = null;

                for (int i = 0; i < 5; i++)
                {
                    /// 創建 Key 名稱
                    key = $"{serverIP}_{serverPort}_{i}";

                    if (Forwarder.lstPlinkInstance.ContainsKey(key))
                    {
                        try
                        {
                            // Kill failures, such as a process that has already exited, are
                            // ignored so the entry is still removed.
                            Forwarder.lstPlinkInstance[key].Kill();
                        }
                        catch
                        { }

                        Forwarder.lstPlinkInstance.Remove(key);

                        try
                        {
                            // Setting the event releases a Start still waiting on this key; a
                            // missing event throws KeyNotFoundException, which is swallowed.
                            lstMRE[key].Set();
                        }
                        catch
                        { }

                    }
                        
                }
            }  

            // Returns true even when no key matched.
            return true;
        }
        #endregion
    }
}
