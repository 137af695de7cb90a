namespace Solrolin.Common.Database.Commands
{
   /// <summary>
   /// Represents a command which connects the IDatabaseManager.
   /// </summary>
   public class ConnectCommand : DatabaseCommand, IConnectCommand
   {
      /// <summary>
      /// Server name or IP address
      /// </summary>
      public string Server { get; set; }

      /// <summary>
      /// Database name
      /// </summary>
      public string Database { get; set; }

      /// <summary>
      /// Client username
      /// </summary>
      public string User { get; set; }

      /// <summary>
      /// Client password
      /// </summary>
      public string Password { get; set; }

      public ConnectCommand(IDatabaseManager databaseManager) : base(databaseManager)
      { }

      public void Execute()
      {
         DatabaseManager.Connect(Server, Database, User, Password);
      }
   }
}
