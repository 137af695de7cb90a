namespace Solrolin.Common.Database.Commands
{
    /// <summary>
    /// Connects the database manager to a database with the given credentials.
    /// </summary>
    public interface IConnectCommand : Framework.Commands.ICommand
    {
        string Server { get; set; }
        string Database { get; set; }
        string User { get; set; }
        string Password { get; set; }
    }

    /// <summary>
    /// Disconnects the database manager.
    /// </summary>
    public interface IDisconnectCommand : Framework.Commands.ICommand
    {
    }
}
