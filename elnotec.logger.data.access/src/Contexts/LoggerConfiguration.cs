using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace elnotec.logger.data.access.Contexts
{
    /// <summary>
    /// Found by Entity Framework in the assembly of LoggerContext; registers SQLite under the
    /// invariant name System.Data.SQLite, so a plain connection string reaches the database with no
    /// wiring by the caller.
    /// </summary>
    public class LoggerConfiguration : DbConfiguration
    {
        public LoggerConfiguration()
        {
            this.SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            this.SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            this.SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            this.SetDefaultConnectionFactory(new SQLiteConnectionFactory());
        }

        /// <summary>
        /// Makes a SQLiteConnection from the connection string given to LoggerContext.
        /// </summary>
        private class SQLiteConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                return new SQLiteConnection(nameOrConnectionString);
            }
        }
    }
}
