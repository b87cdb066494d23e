// The suite's MySQL access, created by 005, 008, 016 and 022 with new MySQL_DataAccess(). Callers pass
// whole SQL strings; each call opens its own pooled connection, so the recorder threads can share one
// instance. Errors come back as MySqlException, which the callers catch. SQL written for this suite passes
// its values after the statement, which names them @p0, @p1, ...
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;

namespace MELBETRA.NVRSystem.DataAccessLibrary
{
    public class MySQL_DataAccess
    {
        // TINYINT(1) flags (is_NVR, is_faraday...) come back as numbers: 016 compares them with "1". The suite uses no
        // transactions: a stray ambient one (Mono's WCF channels leave one on their threads) is not joined.
        private const string strConnection = "server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=avm600system;Treat Tiny As Boolean=false;AutoEnlist=false";
        private const string strDatabase = "avm600system";
        // BackupDB copies every table here; RecoveryDB copies them back.
        private const string strBackupDatabase = "avm600system_backup";

        /// <summary>
        /// Runs a query, or a statement that returns rows such as CHECK TABLE; one DataTable per result.
        /// </summary>
        public DataSet GetInfoData(string strSql, params object[] arrValues)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection conn = new MySqlConnection(strConnection))
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(Command(strSql, conn, arrValues)))
                adapter.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Runs an INSERT and returns the AUTO_INCREMENT id it made (0 for a statement that made none).
        /// </summary>
        public int AddInfoData(string strSql, params object[] arrValues)
        {
            using (MySqlConnection conn = Open())
            {
                MySqlCommand cmd = Command(strSql, conn, arrValues);
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }
        }

        /// <summary>
        /// Runs UPDATE, DELETE, TRUNCATE, REPAIR... 005 runs patch.sql line by line: a blank line does nothing.
        /// </summary>
        public void UpdateInfoData(string strSql, params object[] arrValues)
        {
            if (strSql.Trim().Length == 0) return;
            using (MySqlConnection conn = Open())
                Command(strSql, conn, arrValues).ExecuteNonQuery();
        }

        /// <summary>
        /// Copies every table of avm600system, rows included, into avm600system_backup.
        /// </summary>
        public void BackupDB()
        {
            using (MySqlConnection conn = Open())
            {
                Execute(conn, "CREATE DATABASE IF NOT EXISTS " + strBackupDatabase);
                foreach (string strTable in GetTables(conn, strDatabase))
                    Execute(conn, string.Format("DROP TABLE IF EXISTS {1}.`{0}`; CREATE TABLE {1}.`{0}` LIKE `{0}`; INSERT INTO {1}.`{0}` SELECT * FROM `{0}`", strTable, strBackupDatabase));
            }
        }

        /// <summary>
        /// After a failed check or a crash: puts back every table of the last backup, or, when no backup
        /// was made yet, repairs every table in place.
        /// </summary>
        public void RecoveryDB()
        {
            using (MySqlConnection conn = Open())
            {
                List<string> lstBackup = GetTables(conn, strBackupDatabase);
                if (lstBackup.Count == 0)
                    foreach (string strTable in GetTables(conn, strDatabase))
                        Execute(conn, string.Format("REPAIR TABLE `{0}`", strTable));
                foreach (string strTable in lstBackup)
                    Execute(conn, string.Format("DROP TABLE IF EXISTS `{0}`; CREATE TABLE `{0}` LIKE {1}.`{0}`; INSERT INTO `{0}` SELECT * FROM {1}.`{0}`", strTable, strBackupDatabase));
            }
        }

        private static MySqlConnection Open()
        {
            MySqlConnection conn = new MySqlConnection(strConnection);
            conn.Open();
            return conn;
        }

        private static MySqlCommand Command(string strSql, MySqlConnection conn, object[] arrValues)
        {
            MySqlCommand cmd = new MySqlCommand(strSql, conn);
            for (int i = 0; i < arrValues.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, arrValues[i]);
            return cmd;
        }

        private static void Execute(MySqlConnection conn, string strSql)
        {
            new MySqlCommand(strSql, conn).ExecuteNonQuery();
        }

        private static List<string> GetTables(MySqlConnection conn, string strSchema)
        {
            List<string> lstTables = new List<string>();
            MySqlCommand cmd = new MySqlCommand("SELECT table_name FROM information_schema.tables WHERE table_schema = @schema", conn);
            cmd.Parameters.AddWithValue("@schema", strSchema);
            using (MySqlDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                    lstTables.Add(reader.GetString(0));
            return lstTables;
        }
    }
}
