/*
 * Static entry points that build a BusinessDocument, addressed either by a database file or by a
 * named database on a server, and then create, open, delete or check it. Every method goes through
 * the same seven-argument BusinessDocument constructor and passes null for whichever of server,
 * database and path that addressing style does not use. Only CreateDocument calls Create before
 * returning. GetDocument returns the constructed document with no further call, and Delete and
 * Exists build a short-lived document with an empty description list.
 */
using System.Data.Common;
using System.Collections.Generic;
using Iesi.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Context;
using NHibernate.Event;
using NHibernate.Tool.hbm2ddl;
using System.IO;

using NHibernate.BusinessObjects.Structure;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// Static class to manage a BusinessDocument.
    /// For creation use CreateDocument, for deletion use DeleteDocument.
    /// Use GetDocument to access documents.
    /// </summary>
    public static class BusinessDocumentFactory
    {
        /// <summary>
        /// Creates a new document file.
        /// </summary>
        /// <param name="databaseFile">Physical path to the document.</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        /// <returns>A new documentfile on disk.</returns>
        public static IBusinessDocument CreateDocument(
            string databaseFile,
            string user,
            string password,
            IEnumerable<string> descriptions,
            string configurationFile = null )
        {
            // Server and database stay null, which marks the document as file-based. Create runs
            // before the document is returned, so a failure there throws from this method and no
            // document is handed back.
            BusinessDocument document = new BusinessDocument( null, null, databaseFile, user, password, descriptions, configurationFile );
            // Create must follow construction; a caller gets the document only after it has run.
            document.Create( );
            return document;
        }

        /// <summary>
        /// Creates a new document in the database.
        /// </summary>
        /// <param name="server">Name or address of the db-server, if db-serveraccess</param>
        /// <param name="database">Name of the database for the document</param>
        /// <param name="databasePath">Path to the database file</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        /// <returns>A new document in the database.</returns>
        public static IBusinessDocument CreateDocument(
            string server,
            string database,
            string databasePath,
            string user,
            string password,
            IEnumerable<string> descriptions,
            string configurationFile = null )
        {
            // Unlike the server overloads of GetDocument, DeleteDocument and ExistsDocument, this
            // one also forwards databasePath, so a server database can be created at a chosen file
            // location.
            BusinessDocument document = new BusinessDocument( server, database, databasePath, user, password, descriptions, configurationFile );
            document.Create( );
            return document;
        }

        /// <summary>
        /// Gets the document from disk.
        /// </summary>
        /// <param name="databaseFile">Physical path to the document.</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        /// <returns>The document on disk.</returns>
        public static IBusinessDocument GetDocument(
            string databaseFile,
            string user,
            string password,
            IEnumerable<string> descriptions,
            string configurationFile = null )
        {
            // Only constructs the document and makes no other call, so nothing here checks that
            // the file exists; ExistsDocument does that separately.
            return new BusinessDocument( null, null, databaseFile, user, password, descriptions, configurationFile );
        }

        /// <summary>
        /// Gets the document from the datebase.
        /// </summary>
        /// <param name="server">Name or address of the db-server, if db-serveraccess</param>
        /// <param name="database">Name of the database for the document</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        /// <returns>The document in the database.</returns>
        public static IBusinessDocument GetDocument(
            string server,
            string database,
            string user,
            string password,
            IEnumerable<string> descriptions,
            string configurationFile = null )
        {
            // The path argument is null, so the document is addressed only by server and database
            // name.
            return new BusinessDocument( server, database, null, user, password, descriptions, configurationFile );
        }

        /// <summary>
        /// Deletes the document from disk.
        /// </summary>
        /// <param name="databaseFile">Physical path to the document.</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        public static void DeleteDocument(
            string databaseFile,
            string user,
            string password,
            string configurationFile = null )
        {
            // A call with four string arguments binds to this overload and takes the fourth as
            // configurationFile, because C# prefers the candidate that needs no default value.
            // Reaching the server overload takes a fifth argument or named arguments. The document
            // is built with an empty description array before Delete runs.
            BusinessDocument businessDocument = new BusinessDocument( null, null, databaseFile, user, password, new string[ ] { }, configurationFile );
            businessDocument.Delete( );
        }

        /// <summary>
        /// Deletes the document from the datebase.
        /// </summary>
        /// <param name="server">Name or address of the db-server, if db-serveraccess</param>
        /// <param name="database">Name of the database for the document</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        public static void DeleteDocument(
            string server,
            string database,
            string user,
            string password,
            string configurationFile = null )
        {
            // Reached only with five arguments or with named arguments. The path is null and the
            // description list is empty.
            BusinessDocument businessDocument = new BusinessDocument( server, database, null, user, password, new string[ ] { }, configurationFile );
            businessDocument.Delete( );
        }

        /// <summary>
        /// Deletes the document from disk/database.
        /// </summary>
        /// <param name="document">IBusinessDocument object.</param>
        public static void DeleteDocument( IBusinessDocument document )
        {
            // The cast throws InvalidCastException for any IBusinessDocument that is not a
            // BusinessDocument. Delete then runs on the same instance the caller passed in.
            BusinessDocument businessDocument = (BusinessDocument)document;
            businessDocument.Delete( );
        }

        /// <summary>
        /// Test the existence of the file on disk.
        /// </summary>
        /// <param name="databaseFile">Physical path to the document.</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        /// <returns>Will be true if the file does exist on disk.</returns>
        public static bool ExistsDocument(
            string databaseFile,
            string user,
            string password,
            string configurationFile = null )
        {
            // The same overload rule as in DeleteDocument applies, so four strings select this
            // file overload. The result comes from the Exists property of a document built only
            // for this check.
            BusinessDocument businessDocument = new BusinessDocument( null, null, databaseFile, user, password, new string[ ] { }, configurationFile );
            return businessDocument.Exists;
        }

        /// <summary>
        /// Test the existence of the database.
        /// </summary>
        /// <param name="server">Name or address of the db-server, if db-serveraccess</param>
        /// <param name="database">Name of the database for the document</param>
        /// <param name="user">Username for the database connection.</param>
        /// <param name="password">Password for the database connection.</param>
        /// <returns>Will be true if the file does exist in the database.</returns>
        public static bool ExistsDocument(
            string server,
            string database,
            string user,
            string password,
            string configurationFile = null )
        {
            // Passes null as the path, so existence is judged from server and database name alone.
            BusinessDocument businessDocument = new BusinessDocument( server, database, null, user, password, new string[ ] { }, configurationFile );
            return businessDocument.Exists;
        }
    }

}
