// Stand-in for MySQL's Entity Framework provider (MySql.Data.EntityFramework, not served), named for the invariant
// name MySql.Data.MySqlClient in the media server's config. EF's own SQL Server generator writes each query and update,
// and this turns that SQL into MySQL's dialect; MySql.Data runs it.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Text.RegularExpressions;

namespace MySql.Data.MySqlClient
{
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        static readonly DbProviderServices Sql = SqlProviderServices.Instance;

        protected override string GetDbProviderManifestToken(DbConnection connection) { return "2008"; }

        /// <summary>
        /// The SQL Server manifest: the store types the model's SSDL is written in.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) { return Sql.GetProviderManifest(manifestToken); }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand sql = Sql.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            string text = ToMySql(sql.CommandText);
            if (commandTree is DbModificationCommandTree)
                text = Regex.Replace(text, @"(\r?\n)SELECT ", ";$1SELECT ", RegexOptions.IgnoreCase);
            var command = new MySqlCommand(text) { CommandType = sql.CommandType };
            foreach (DbParameter p in sql.Parameters)
                command.Parameters.Add(new MySqlParameter { ParameterName = Regex.Replace(p.ParameterName, @"^@?(\d+)$", "p$1"), DbType = p.DbType, Direction = p.Direction, Value = p.Value });
            return CreateCommandDefinition(command);
        }

        /// <summary>
        /// T-SQL as the generator writes it, in MySQL's words: [name] quoting, TOP (n), numbered parameters and the
        /// identity read back after an insert.
        /// </summary>
        public static string ToMySql(string tsql)
        {
            string s = Regex.Replace(tsql, @"'(?:[^']|'')*'|\[([^\]]*)\]", m => m.Value[0] == '[' ? "`" + m.Groups[1].Value + "`" : m.Value);
            s = Regex.Replace(s, @"@(\d+)\b", "@p$1").Replace("@@ROWCOUNT", "row_count()").Replace("scope_identity()", "last_insert_id()");
            for (Match m; (m = Regex.Match(s, @"SELECT TOP \((\d+)\) ")).Success; )
            {
                int end = m.Index + m.Length, depth = 0;
                for (; end < s.Length; end++)
                    if (s[end] == '(') depth++;
                    else if (s[end] == ')' && depth-- == 0) break;
                s = s.Substring(0, m.Index) + "SELECT " + s.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd() + " LIMIT " + m.Groups[1].Value + s.Substring(end);
            }
            return s;
        }
    }
}
