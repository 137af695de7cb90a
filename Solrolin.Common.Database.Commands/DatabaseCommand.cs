/*
 * Base class that holds the IDatabaseManager each database command acts on, and checks at
 * construction that one was given.
 */
using System;
using System.Diagnostics.Contracts;
using Solrolin.Framework.Commands;

namespace Solrolin.Common.Database.Commands
{
   /// <summary>
   /// Represents a base class for database commands
   /// </summary>
   public class DatabaseCommand
   {
      public DatabaseCommand(IDatabaseManager databaseManager)
      {
         // A null manager is rejected here, so DatabaseManager is never null afterwards.
         Contract.Requires<ArgumentNullException>(databaseManager != null);
         
         DatabaseManager = databaseManager;
      }

      protected IDatabaseManager DatabaseManager { get; private set; } 
   }
}
