using System;
using System.Collections.Generic;
using System.IO;
using NHibernate.BusinessObjects;

namespace Solrolin.Common.Database
{
   /// <summary>
   /// A database manager implementation using the Solrolin BusinessObjects
   /// </summary>
   public class DatabaseManager : IDatabaseManager
   {
      public event EventHandler Connected;
      public event EventHandler Disconnected;

      private bool _isConnected;

      public DatabaseManager()
      {
         Server = string.Empty;
         Database = string.Empty;
      }

      /// <summary>
      /// path to the business model xml
      /// </summary>
      public string DataModelDescription { get; set; }
      /// <summary>
      /// path the the configuraton 
      /// </summary>
      public string ConfigurationFile { get; set; }

      /// <summary>
      /// Connects to the database using the specified credentials.
      /// </summary>
      /// <param name="server">Server name or IP address</param>
      /// <param name="database">Database name</param>
      /// <param name="user">Client username</param>
      /// <param name="password">Client password</param>
      public void Connect(string server, string database, string user, string password)
      {
         try
         {
            IEnumerable<string> modelDescriptions = GetModelDescriptionFiles(DataModelDescription);
            var document = BusinessDocumentFactory.GetDocument(server, database, user, password, modelDescriptions, ConfigurationFile);
            document.Open();

            // The document of an earlier connect is closed before the new one takes its place.
            if (Document != null)
               Document.Close();
            Document = document;
            Server = server;
            Database = database;
            IsConnected = true;
         }
         catch (Exception)
         {
            try
            {
               Disconnect();
            }
            catch (Exception)
            {}

            throw;
         }
      }

      private static IEnumerable<string> GetModelDescriptionFiles(string path)
      {
         return Directory.GetFiles(path, "*.bo.xml");
      }

      /// <summary>
      /// Disconnects from the database
      /// </summary>
      public void Disconnect()
      {
         IsConnected = false;
         Server = string.Empty;
         Database = string.Empty;

         if (Document != null)
         {
            try
            {
               Document.Close();
            }
            finally
            {
               Document = null;
            }
         }
      }

      /// <summary>
      /// Returns a value indicating whether the database manager is connected to the database
      /// </summary>
      public bool IsConnected
      {
         get { return _isConnected; }
         private set
         {
            if (_isConnected != value)
            {
               _isConnected = value;

               if (_isConnected && Connected != null)
               {
                  Connected(this, new EventArgs());
               }
               else if (!_isConnected && Disconnected != null)
               {
                  Disconnected(this, new EventArgs());
               }
            }
         }
      }

      public IBusinessDocument Document { get; private set; }

      public string Server { get; private set; }

      public string Database { get; private set; }
   }
}
