namespace Solrolin.Common.Database.Commands
{
   /// <summary>
   /// Represents a command which disconnects the IDatabase.
   /// </summary>
   public class DisconnectCommand : DatabaseCommand, IDisconnectCommand
   {
      public DisconnectCommand(IDatabaseManager databaseManager) : base(databaseManager)
      { }

      public void Execute()
      {
         DatabaseManager.Disconnect();
      }
   }
}
