using System.Configuration;
using System.Data.SqlClient;
using Xunit;

// Tests share static session values (SessionData) and one database: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace braviRel.Tests
{
    /// <summary>
    /// Opens connections to the database stand-in as a page would, from the dbString setting.
    /// </summary>
    public static class Db
    {
        public static SqlConnection Open()
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.AppSettings["dbString"]);
            connection.Open();
            return connection;
        }
    }
}
