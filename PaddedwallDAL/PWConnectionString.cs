using Microsoft.Data.SqlClient;
using ObjectExtensions;

namespace PaddedwallDAL
{
    /// <summary>
    /// A SQL Server connection string, held base64-encoded.
    /// </summary>
    public class PWConnectionString
    {
        public string ConnectionString { get; }

        public PWConnectionString(string connectionString)
        {
            ConnectionString = connectionString.Base64Encode();
        }
    }

    /// <summary>
    /// Holds the process's connection string. PWConnString is null until Init has run.
    /// </summary>
    public sealed class PWConnectionStringleton : Singleton<PWConnectionStringleton>
    {
        public PWConnectionString PWConnString { get; private set; }

        /// <summary>
        /// Builds the connection string for the server and database, with the name as its
        /// application name and integrated security, so no password is held.
        /// </summary>
        public void Init(string name, string server, string database)
        {
            var builder = new SqlConnectionStringBuilder
            {
                ApplicationName = name,
                DataSource = server,
                InitialCatalog = database,
                IntegratedSecurity = true
            };
            PWConnString = new PWConnectionString(builder.ConnectionString);
        }
    }
}
