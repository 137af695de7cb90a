/*
 * Describes a component that connects to a named server and database, raises events on connect and
 * disconnect, and exposes connection state, the current names and a business document.
 */
using System;
using NHibernate.BusinessObjects;

namespace Solrolin.Common.Database
{
    public interface IDatabaseManager
    {
        event EventHandler Connected;
        event EventHandler Disconnected;
        string DataModelDescription { get; set; }
        string ConfigurationFile { get; set; }

        void Connect(string server, string database, string user, string password);
        void Disconnect();

        bool IsConnected { get; }
        IBusinessDocument Document { get; }
        string Server { get; }
        string Database { get; }
    }
}
