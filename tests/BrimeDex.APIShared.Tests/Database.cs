using System.Data.Common;
using System.Runtime.CompilerServices;
using MySqlConnector;

namespace BrimeDex.APIShared.Tests
{
    /// <summary>
    /// Registers the database provider before any test touches the library; app.config names it
    /// and the connection. The type scan of UnivIDType runs every Content class's static
    /// initializer, and one that failed for want of a connection would stay failed.
    /// </summary>
    internal static class Database
    {
        [ModuleInitializer]
        internal static void RegisterProvider()
        {
            DbProviderFactories.RegisterFactory("MySqlConnector", MySqlConnectorFactory.Instance);
        }
    }
}
