using NHibernate.Connection;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// A database that holds business objects, as <see cref="BusinessDocumentFactory"/> hands it out.
    /// </summary>
    public interface IBusinessDocument
    {
        /// <summary>Name of the server, or null for a document addressed by its file.</summary>
        string Server { get; }

        /// <summary>Name of the database, or null for a document addressed by its file.</summary>
        string Database { get; }

        /// <summary>The connection provider of the document's NHibernate session factory.</summary>
        IConnectionProvider ConnectionProvider { get; }

        /// <summary>Whether the database of the document exists.</summary>
        bool Exists { get; }

        /// <summary>Whether the document is open.</summary>
        bool IsOpen { get; }

        /// <summary>The session of the current thread, or null.</summary>
        IBusinessSession CurrentSession { get; }

        void Open();

        void Close();

        /// <summary>Creates the database schema of the document.</summary>
        void Initialize();

        /// <summary>Drops the database schema of the document.</summary>
        void Reset();

        /// <summary>Drops and creates the database schema of the document.</summary>
        void Clear();

        /// <summary>Deletes the database of the document.</summary>
        void Delete();

        /// <summary>Opens the session of the current thread.</summary>
        IBusinessSession OpenSession();

        /// <summary>Opens the session of the current thread with the given settings.</summary>
        IBusinessSession OpenSession(BusinessSessionSettings settings);
    }
}
