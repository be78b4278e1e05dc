// Stand-in for the SQL Server provider of Entity Framework 6: SQLite (Mono.Data.Sqlite) takes the
// place of SQL Server. EF's own SQL Server provider builds the manifest and the SQL; this class
// rewrites the few T-SQL forms SQLite rejects, runs them on SQLite, and creates the database file.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.Entity.SqlServer;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace BookStore2.Stubs
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();
        private static readonly DbProviderServices SqlServer = SqlProviderServices.Instance;

        private SqliteProviderServices()
        {
            DbInterception.Add(new ForeignKeysOn());
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The token here is always "2008" and the connection is never read, whereas EF's
            // SqlProviderServices reads the server's version to choose the token.
            return "2008";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlServer.GetProviderManifest("2008");
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree commandTree)
        {
            DbCommand tsql = SqlServer.CreateCommandDefinition(manifest, commandTree).CreateCommand();
            var command = new SqliteCommand(ToSqlite(tsql.CommandText));
            foreach (DbParameter p in tsql.Parameters)
            {
                // SQLite's binding knows DateTime, not SQL Server's DateTime2.
                DbType type = p.DbType == DbType.DateTime2 ? DbType.DateTime : p.DbType;
                command.Parameters.Add(new SqliteParameter(p.ParameterName, type) { Direction = p.Direction, Value = p.Value });
            }
            return CreateCommandDefinition(command);
        }

        private static string ToSqlite(string sql)
        {
            sql = sql.Replace("[dbo].", "");
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"^INSERT \[", "INSERT INTO [");
            sql = Regex.Replace(sql, @"^DELETE \[", "DELETE FROM [");
            if (sql.StartsWith("INSERT") && sql.Contains("scope_identity()"))
            {
                sql = Regex.Replace(sql, @"\r?\nSELECT ", ";\nSELECT ")
                    .Replace("@@ROWCOUNT", "changes()").Replace("scope_identity()", "last_insert_rowid()");
            }
            Match top = Regex.Match(sql, @"^SELECT TOP \((\d+)\) ");
            if (top.Success)
            {
                sql = "SELECT " + sql.Substring(top.Length) + "\nLIMIT " + top.Groups[1].Value;
            }
            return sql;
        }

        private static string FilePath(DbConnection connection)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
            string dataDirectory = (string)AppDomain.CurrentDomain.GetData("DataDirectory") ?? ".";
            return ((string)builder["Data Source"]).Replace("|DataDirectory|", dataDirectory + Path.DirectorySeparatorChar);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // Existence here is only whether the Data Source file is on disk, and the timeout is
            // ignored; EF's SqlProviderServices asks the server whether the database exists.
            return File.Exists(FilePath(connection));
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // Deleting here just removes that file, while EF's SQL Server provider drops the
            // database on the server.
            File.Delete(FilePath(connection));
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // Creating here makes the folder and runs the create-table script built below on a new
            // SQLite connection, while EF's SQL Server provider issues CREATE DATABASE on the
            // server.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath(connection))));
            using (var created = new SqliteConnection(connection.ConnectionString))
            {
                created.Open();
                var command = created.CreateCommand();
                command.CommandText = DbCreateDatabaseScript("2008", storeItemCollection);
                command.ExecuteNonQuery();
            }
        }

        // One create table a set, its keys and foreign keys inside it, as SQLite wants them.
        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            var sets = storeItemCollection.GetItems<EntityContainer>().SelectMany(c => c.BaseEntitySets).ToList();
            var script = "";
            foreach (EntitySet set in sets.OfType<EntitySet>())
            {
                var lines = set.ElementType.Properties.Select(p => "[" + p.Name + "] " + (p.IsStoreGeneratedIdentity
                    ? "integer primary key autoincrement"
                    : p.TypeUsage.EdmType.Name.Replace("(max)", "") + (p.Nullable ? "" : " not null"))).ToList();
                if (!set.ElementType.Properties.Any(p => p.IsStoreGeneratedIdentity))
                {
                    lines.Add("primary key (" + Columns(set.ElementType.KeyMembers) + ")");
                }
                foreach (AssociationSet association in sets.OfType<AssociationSet>())
                {
                    ReferentialConstraint constraint = association.ElementType.ReferentialConstraints.Single();
                    if (association.AssociationSetEnds[constraint.ToRole.Name].EntitySet != set)
                    {
                        continue;
                    }
                    EntitySet principal = association.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                    lines.Add("foreign key (" + Columns(constraint.ToProperties) + ") references [" + TableName(principal) + "] ("
                        + Columns(constraint.FromProperties) + ")"
                        + (((AssociationEndMember)constraint.FromRole).DeleteBehavior == OperationAction.Cascade ? " on delete cascade" : ""));
                }
                script += "create table [" + TableName(set) + "] (\n  " + string.Join(",\n  ", lines) + "\n);\n";
            }
            return script;
        }

        private static string TableName(EntitySet set)
        {
            return set.Table ?? set.Name;
        }

        private static string Columns(System.Collections.Generic.IEnumerable<EdmMember> members)
        {
            return string.Join(", ", members.Select(m => "[" + m.Name + "]"));
        }

        // SQLite enforces foreign keys only on connections that turn them on.
        private class ForeignKeysOn : TransactionHandler
        {
            public override string BuildDatabaseInitializationScript()
            {
                return "";
            }

            public override void Opened(DbConnection connection, DbConnectionInterceptionContext interceptionContext)
            {
                if (connection is SqliteConnection && connection.State == ConnectionState.Open)
                {
                    var command = connection.CreateCommand();
                    command.CommandText = "PRAGMA foreign_keys = ON";
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
