/*
 * Parses a SQL Server connection string with SqlConnectionStringBuilder and publishes its server,
 * database, user and password as four build properties whose names share the given prefix.
 */
using System.Data.SqlClient;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks {
  [TaskName("readConnectoinString")]
  public class ReadConnectionStringTask : Task {

    private string _connectionString;
    [StringValidator(AllowEmpty = false)]
    [TaskAttribute("connectionString", Required = true)]
    public string ConnectionString
    {
      get { return _connectionString; }
      set { _connectionString = value; }
    }

    private string _propertyPrefix;
    [StringValidator(AllowEmpty = false)]
    [TaskAttribute("propertyPrefix", Required = true)]
    public string PropertyPrefix
    {
      get { return _propertyPrefix; }
      set { _propertyPrefix = value; }
    }


    protected override void ExecuteTask()
    {
      // A string the builder cannot parse throws here, before any property is set.
      var conn = new SqlConnectionStringBuilder(ConnectionString);
      // With prefix "src." this sets src.dbServer, src.dbName, src.dbUser and src.dbPassword; keys
      // absent from the string give empty values.
      Properties[PropertyPrefix + "dbServer"] = conn.DataSource;
      Properties[PropertyPrefix + "dbName"] = conn.InitialCatalog;
      Properties[PropertyPrefix + "dbUser"] = conn.UserID;
      Properties[PropertyPrefix + "dbPassword"] = conn.Password;
    }
  }
}
