/*
 * Sets up an Entity Framework 6 context over an SQLite file that sits beside the running assembly,
 * along with the configuration types that register SQLite's ADO.NET and EF6 providers. Each
 * context constructor installs SQLiteConfiguration and turns off database initialization, so the
 * file and its table must already exist.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Reflection;

namespace WebMoneyPayManClient.DB
{
    public class TransactionsCtx : DbContext
    {

        public DbSet<Transaction> Transactions { get; set; }

        /// <summary>
        /// The true argument hands ownership of the connection to the context, which disposes it
        /// along with itself.
        /// </summary>
        public TransactionsCtx() : base(new System.Data.SQLite.SQLiteConnection()
        {
            ConnectionString = new System.Data.SQLite.SQLiteConnectionStringBuilder
            {
                DataSource = AssemblyDirectory + @"\sbp_transactions.db",
                ForeignKeys = true
            }.ConnectionString
        }, true)
        {
            System.Data.Entity.DbConfiguration.SetConfiguration(new SQLiteConfiguration());
            // With a null initializer, EF neither creates nor checks the schema.
            Database.SetInitializer<TransactionsCtx>(null);
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI. Unescaping its path restores characters such as spaces
                // from %20, and GetDirectoryName then drops the assembly file name.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }


    }


    public class SQLiteConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string connectionString)
        {
            return new System.Data.SQLite.SQLiteConnection(connectionString);
        }
    }



    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            // The plain ADO.NET factory and the EF6 factory are registered under separate
            // invariant names.
            this.SetProviderFactory("System.Data.SQLite", System.Data.SQLite.SQLiteFactory.Instance);
            this.SetProviderFactory("System.Data.SQLite.EF6", System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            // EF6's provider services, which translate queries into SQLite SQL, are bound to the
            // plain System.Data.SQLite invariant name.
            this.SetProviderServices("System.Data.SQLite", (DbProviderServices)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            // The netstandard build of System.Data.SQLite gives its connections no provider
            // factory, so SQLite's own is supplied for them.
            this.SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
        }
    }

    public class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
    {
        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            // GetFactory returns null for a connection that exposes no factory, so SQLite's
            // factory is used in that case.
            return DbProviderFactories.GetFactory(connection) ?? System.Data.SQLite.SQLiteFactory.Instance;
        }
    }


}
