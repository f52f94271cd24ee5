// Stand-in for the model's SQL Server store: an Entity Framework 4 provider for SQLite that joins Mono's
// System.Data.Entity to the served packages System.Data.SQLite (connections, commands) and
// System.Data.SQLite.Linq (SQL generation). Register it under system.data/DbProviderFactories with the
// invariant name System.Data.SQLite, the Provider of BELLEROModel.ssdl.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.SQLite;
using System.Data.SQLite.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace BELLERO.Stubs
{
    /// <summary>
    /// Makes SQLite connections ready for the SQL that the Entity Framework provider generates, and
    /// hands that provider's services to System.Data.Entity.
    /// </summary>
    public sealed class SQLiteEntityProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly SQLiteEntityProviderFactory Instance = new SQLiteEntityProviderFactory();

        static SQLiteEntityProviderFactory()
        {
            // Mono's System.Data.Entity lacks its embedded schemas (System.Data.Resources.*.xsd);
            // Entity Framework 6's assembly holds the same resources under the same names.
            AppDomain.CurrentDomain.ResourceResolve += (sender, e) =>
                e.Name.StartsWith("System.Data.Resources.", StringComparison.Ordinal) ? typeof(System.Data.Entity.DbContext).Assembly : null;
        }

        public override DbConnection CreateConnection()
        {
            var connection = new SQLiteConnection();
            connection.StateChange += (sender, e) =>
            {
                if (e.CurrentState == ConnectionState.Open)
                {
                    Prepare(connection);
                }
            };
            return connection;
        }

        public override DbCommand CreateCommand()
        {
            return new SQLiteCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new SQLiteParameter();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? EntityProviderServices.Instance : null;
        }

        /// <summary>
        /// INTEGER key columns read back as Int32, the model's key type, and the functions that the
        /// generated SQL calls and stock SQLite lacks are bound: last_rows_affected() (rows changed by
        /// the last statement), CHARINDEX(search, text[, start]) (1-based position, 0 when absent) and
        /// Reverse(text).
        /// </summary>
        private static void Prepare(SQLiteConnection connection)
        {
            connection.Flags |= SQLiteConnectionFlags.UseConnectionTypes;
            connection.AddTypeMapping("INTEGER", DbType.Int32, false);
            Bind(connection, "last_rows_affected", 0, args => connection.Changes);
            Bind(connection, "CHARINDEX", -1, args =>
            {
                if (args[0] == null || args[0] is DBNull || args[1] == null || args[1] is DBNull)
                {
                    return null;
                }
                int start = args.Length > 2 ? Math.Max(Convert.ToInt32(args[2]) - 1, 0) : 0;
                string text = args[1].ToString();
                return start > text.Length ? 0 : text.IndexOf(args[0].ToString(), start, StringComparison.Ordinal) + 1;
            });
            Bind(connection, "Reverse", 1, args =>
            {
                if (args[0] == null || args[0] is DBNull)
                {
                    return null;
                }
                char[] chars = args[0].ToString().ToCharArray();
                Array.Reverse(chars);
                return new string(chars);
            });
        }

        private static void Bind(SQLiteConnection connection, string name, int argumentCount, Func<object[], object> function)
        {
            connection.BindFunction(new SQLiteFunctionAttribute(name, argumentCount, FunctionType.Scalar),
                new SQLiteInvokeDelegate((functionName, args) => function(args)), null);
        }

        /// <summary>
        /// The SQLite provider's command building, with its provider manifest built without the
        /// connection-string parsing that System.Data.SQLite 2 no longer offers.
        /// </summary>
        private sealed class EntityProviderServices : DbProviderServices
        {
            internal static readonly EntityProviderServices Instance = new EntityProviderServices();

            private readonly DbProviderServices _services =
                (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

            private readonly DbProviderManifest _manifest = CreateManifest();

            private static DbProviderManifest CreateManifest()
            {
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
                Type type = typeof(SQLiteProviderFactory).Assembly.GetType("System.Data.SQLite.Linq.SQLiteProviderManifest");
                object manifest = FormatterServices.GetUninitializedObject(type);
                typeof(DbXmlEnabledProviderManifest).GetConstructor(all, null, new[] { typeof(XmlReader) }, null)
                    .Invoke(manifest, new[] { type.GetMethod("GetProviderManifest", all).Invoke(null, null) });
                // No options: ISO 8601 dates, unspecified kind, GUIDs as text.
                type.GetMethod("SetFromOptions", all).Invoke(manifest, new object[] { null });
                return (DbProviderManifest)manifest;
            }

            protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
            {
                return _services.CreateCommandDefinition(providerManifest, commandTree);
            }

            protected override string GetDbProviderManifestToken(DbConnection connection)
            {
                return "ISO8601";
            }

            protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
            {
                return _manifest;
            }
        }
    }
}
