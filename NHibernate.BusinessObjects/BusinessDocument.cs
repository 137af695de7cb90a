using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using NHibernate;
using NHibernate.BusinessObjects.DatabaseFactory;
using NHibernate.BusinessObjects.Listener;
using NHibernate.BusinessObjects.Notification;
using NHibernate.BusinessObjects.Structure;
using NHibernate.Cfg;
using NHibernate.Connection;
using NHibernate.Engine;
using NHibernate.Event;
using NHibernate.Mapping;
using NHibernate.Tool.hbm2ddl;

namespace NHibernate.BusinessObjects
{
    internal class BusinessDocument : IBusinessDocument, IDisposable
    {
        // The value for the current session for a particular thread
        #region Private members

        [ThreadStatic] private static IDictionary<IBusinessDocument, IBusinessSession> s_currentThreadSessions;

        bool _isInitialized;

        // Connection string constant
        private const string CONNECTION_PROPERTY_STRING = "connection.connection_string";
        private const string DIALECT_STRING = "dialect";

        #endregion

        #region Constructor

        public BusinessDocument(string server, string database, string databaseFile, string user,
                                string password, IEnumerable<string> descriptions, string configurationFile)
        {
            try
            {
                Server = server;
                Database = database;
                DatabaseFile = databaseFile;
                User = user;
                Password = password;

                NHibernateConfiguration = configurationFile;

                Structure = new StructureDescriptor(descriptions);
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be instantiated.",
                                            exception);
            }
        }

        #endregion

        #region Public API Properties

        /// <summary>
        /// Name of target server for connection.
        /// </summary>
        public string Server { get; private set; }

        /// <summary>
        /// Name of target database for connection.
        /// </summary>
        public string Database { get; private set; }

        /// <summary>
        /// Gets the connection provider of the NHibernate <see cref="ISessionFactory"/>.
        /// </summary>
        public IConnectionProvider ConnectionProvider
        {
            get
            {
                return ((ISessionFactoryImplementor) SessionFactory).ConnectionProvider;
            }
        }

        #endregion

        #region Private Properties

        // The NHibernate configuration file
        private string NHibernateConfiguration { get; set; }

        // Target database file. Required for some database types [only Firebird so far].
        private string DatabaseFile { get; set; }

        // User name for connection to server.
        private string User { get; set; }

        // Password for connection to server.
        private string Password { get; set; }

        // NHibernate factory for creating sessions from NHibernate configuration
        private ISessionFactory SessionFactory { get; set; }

        // Higher-level abstraction of Session - when we specify this we say that the Current Thread is the thread for it (in the Session Property)
        private IBusinessSession CurrentThreadSession
        {
            get
            {
                if (s_currentThreadSessions == null)
                {
                    s_currentThreadSessions = new Dictionary<IBusinessDocument, IBusinessSession>();
                }

                IBusinessSession currentThreadSession;
                s_currentThreadSessions.TryGetValue(this, out currentThreadSession);

                return currentThreadSession;
            }
            set
            {
                if (s_currentThreadSessions == null)
                {
                    s_currentThreadSessions = new Dictionary<IBusinessDocument, IBusinessSession>();
                }

                if (value != null)
                {
                    s_currentThreadSessions.Add(this, value);
                }
                else
                {
                    s_currentThreadSessions.Remove(this);
                }
            }
        }

        // Object change manager.
        internal BusinessObjectChangeManager ChangeManager { get; set; }

        // Descriptor for business objects.
        private StructureDescriptor Structure { get; set; }

        /// <summary>
        /// Information about the target are for connection.
        /// </summary>
        internal ConnectionInfo ConnectionInfo { get; private set; }

        // NHibernate configuration for NHibernate SessionFactory.
        private Configuration Configuration { get; set; }

        #endregion

        #region API Methods

        public bool Exists
        {
            get
            {
                InternalInitialize();

                DatabaseFactory.DatabaseFactory database = GetDatabaseFactory();
                return database.ExistsDatabase(ConnectionProvider, Server, Database, DatabaseFile, User, Password);
            }
        }

        /// <summary>
        /// Initializes the connection information for the business objects and creates the database schema.
        /// If <see cref="IBusinessDocument.Open"/> not only initializes the document but also 
        /// supplies a session for working with the data.
        /// </summary>
        public void Initialize ()
        {
            try
            {
                if (IsOpen)
                {
                    throw new BusinessException(null, EBusinessError.Document,
                                                "An opened business document cannot be initialized. Use Clear() to renew the database schema.");
                }

                InternalInitialize();
                CreateSchema();
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be initialized.",
                                            exception);
            }
        }

        public void Reset()
        {
            try
            {
                if (IsOpen)
                {
                    throw new BusinessException(null, EBusinessError.Document,
                                                "An opened business document cannot be resetted.");
                }

                InternalInitialize();
                DropSchema();
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be initialized.",
                                            exception);
            }
        }
        /// <summary>
        /// Initializes the connection information for the business objects re-creates the database schema.
        /// </summary>
        public void Clear()
        {
            try
            {
                if (IsOpen)
                {
                    Close();
                }

                InternalInitialize();

                new SchemaExport(Configuration).Drop(false, true);
                new SchemaExport(Configuration).Execute(false, true, false);
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be cleared.",
                                            exception);
            }
        }

        /// <summary>
        /// Closes all open sessions on the document and re-initialize the document. After <see cref="Close"/> the
        /// document cannot be used any more and must be initialized with <see cref="IBusinessDocument.Open"/>.
        /// <remarks>
        /// <para>
        /// Important: <see cref="Close"/> is automatically called on <see cref="Dispose"/> and usually should not be called by the client application..
        /// </para>
        /// </remarks>
        /// </summary>
        public void Close ()
        {
            try
            {
                IsOpen = false;
                _isInitialized = false;

                CloseSessions();

                if (ChangeManager != null)
                {
                    ChangeManager.Uninitialize();
                    ChangeManager = null;
                }

                if (SessionFactory != null)
                {
                    SessionFactory.Close();
                    SessionFactory.Dispose();
                    SessionFactory = null;

                    ConnectionInfo = null;
                }
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be closed properly.",
                                            exception);
            }
        }

        /// <summary>
        /// Open a thread session associating to the current thread for managing BusinessObjects for the document.
        /// </summary>
        public IBusinessSession OpenSession()
        {
            BusinessSessionSettings settings = new BusinessSessionSettings();
            return OpenSession(settings);
        }

        /// <summary>
        /// Open a thread session associating to the current thread for managing BusinessObjects for the document.
        /// </summary>
        /// <param name="settings">The settings of the session.</param>
        public IBusinessSession OpenSession(BusinessSessionSettings settings)
        {
            if (CurrentThreadSession != null)
            {
                throw new BusinessException(null, EBusinessError.Document,
                                            "New session could not be opend. A session for the current thread already exists.");
            }

            try
            {
                BusinessSession session = new BusinessSession(this, Structure, SessionFactory, Thread.CurrentThread, settings);
                session.BusinessSessionClosed += OnBusinessSessionClosed;
                CurrentThreadSession = session;

                var sessionOpened = BusinessSessionOpened;
                if (sessionOpened != null)
                {
                    sessionOpened(session);
                }

                return session;
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "New session could not be opend.",
                                            exception);
            }
        }

        /// <summary>
        /// Returns the session currently associated to the current thread for the document or <c>null</c> if no such session can be found.
        /// </summary>
        public IBusinessSession CurrentSession
        {
            get
            {
                try
                {
                    return CurrentThreadSession;
                }
                catch (Exception)
                {
                    throw new BusinessException(null, EBusinessError.Document, "Could not get current session.");
                }
            }
        }

        /// <summary>
        /// Releases all resources held by the session factory (in particular any cached data) and 
        /// ends the connection to the server.
        /// <remarks>
        /// <para>
        /// <see cref="Dispose"/> also implicitly calls <see cref="Close"/>. After this the document must be
        /// opened again for further use.
        /// </para>
        /// </remarks>
        /// </summary>
        public void Dispose()
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
                throw new BusinessException(null, EBusinessError.Document,
                                            "Business document could not be disposed properly.");
            }
        }

        /// <summary>
        /// Indicates whether the document is open. A document can only be created or deleted if it is not
        /// open.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Initializes data structures of the document. The document must be opened after open the document
        /// can no longer be created or deleted.
        /// </summary>
        public void Open()
        {
            try
            {
                if (IsOpen)
                {
                    throw new BusinessException(null, EBusinessError.Document, "Document is already open.");
                }

                InternalInitialize();
                IsOpen = true;
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be opened.",
                                            exception);
            }
        }

        internal void Create ()
        {
            try
            {
                InternalInitialize();

                var database = GetDatabaseFactory();
                database.CreateDatabase(ConnectionProvider, Server, Database, DatabaseFile, User, Password);
                CreateSchema();
            } catch(Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be created.",
                                            exception);
            }
        }

        public void Delete ()
        {
            try
            {
                if (IsOpen)
                {
                    Close();
                }
                InternalInitialize();

                var database = GetDatabaseFactory();
                database.DropDatabase(ConnectionProvider, Server, Database, DatabaseFile, User, Password);
            }
            catch (Exception exception)
            {
                throw new BusinessException(null, EBusinessError.Document, "Business document could not be deleted.",
                                            exception);
            }
        }
        #endregion

        #region Private Methods

        private void InternalInitialize()
        {
            if (_isInitialized)
            {
                return;
            }

            ConnectionInfo = new ConnectionInfo { 
                Server = Server, 
                Database = Database, 
                DatabaseFile = DatabaseFile, 
                User = User, 
                Password = Password};

            ChangeManager = new BusinessObjectChangeManager();

            LoadConfiguration(ConnectionInfo);

            Configuration.SetListeners(ListenerType.Flush, new[] { new FlushEventListener(this) });
            Configuration.SetListeners(ListenerType.Autoflush, new[] { new AutoFlushEventListener(this) });

            CreateSessionFactory(Configuration);
            _isInitialized = true;
        }

        void OnBusinessSessionClosed(IBusinessSession session)
        {
            CurrentThreadSession = null;
        }

        internal event BusinessSessionOpenedDelegate BusinessSessionOpened;


        private void CreateSessionFactory(Configuration configuration)
        {
            SessionFactory = configuration.BuildSessionFactory();
        }

        private void LoadConfiguration(ConnectionInfo info)
        {
            Configuration = new Configuration();
            Configuration.Configure(NHibernateConfiguration);
            ChangeManager.Initialize(Configuration, this);

            Configuration.Properties.Add(CONNECTION_PROPERTY_STRING, info.BuildConnectionString(GetDatabaseType()));
            Configuration.AddAssembly(Assembly.GetExecutingAssembly());

            AddMappings(Configuration);
        }

        private void AddMappings(Configuration configuration)
        {
            Dictionary<string, string> mappingFiles = new Dictionary<string, string>();
            foreach (TypeDescriptor descriptor in Structure.TypeDescriptors.Values)
            {
                string assemblyName = descriptor.Namespace;
                string mappingFile = BuildMappingName(descriptor);

                if (!mappingFiles.ContainsKey(mappingFile))
                {
                    Assembly assembly = Assembly.Load(assemblyName);
                    AddResource(mappingFile, assembly, configuration);
                    mappingFiles.Add(mappingFile, mappingFile);
                }
            }
        }

        private static void AddResource(string path, Assembly assembly, Configuration configuration)
        {
            Stream stream = assembly.GetManifestResourceStream(path);
            if (stream == null)
            {
                throw new Exception("Resource not found: " + path);
            }
            try
            {
                configuration.AddInputStream(stream, path);
            }
            catch (MappingException)
            {
                throw; // just pass it on
            }
            catch (Exception e)
            {
                throw new Exception("Could not configure datastore from resource " + path, e);
            }
            finally
            {
                stream.Close();
            }
        }

        private static string BuildMappingName (TypeDescriptor type)
        {
            return type.Namespace + ".MappingFiles." + type.Name + ".hbm.xml";
        }

        private DatabaseFactory.DatabaseFactory GetDatabaseFactory()
        {
            string databaseType = "NHibernate.BusinessObjects.DatabaseFactory.DatabaseFactory" +
                                  GetDatabaseType();
            return (DatabaseFactory.DatabaseFactory) Assembly.GetExecutingAssembly().CreateInstance(databaseType);
        }

        private DatabaseFactory.EDatabaseType GetDatabaseType()
        {
            string dialect = Configuration.Properties[DIALECT_STRING];
            switch (dialect)
            {
                case "NHibernate.Dialect.MsSql2005Dialect":
                {
                    return DatabaseFactory.EDatabaseType.SqlServer2005;
                }
                case "NHibernate.Dialect.MsSql2008Dialect":
                {
                    return DatabaseFactory.EDatabaseType.SqlServer2008;
                }
                case "NHibernate.Dialect.MsSqlCeDialect":
                {
                    return DatabaseFactory.EDatabaseType.SqlServerCompact;
                }
                case "NHibernate.Dialect.FirebirdDialect":
                {
                    return DatabaseFactory.EDatabaseType.Firebird;
                }
                default:
                {
                    throw new BusinessException(null, EBusinessError.Document, "Unknown SQL dialect.");
                }
            }
        }

        private void CloseSessions ()
        {
            // The document holds the session of the calling thread; closing it removes it.
            IBusinessSession session = CurrentThreadSession;
            if (session != null)
            {
                session.Close();
            }
        }

        private void CreateSchema()
        {
            new SchemaExport(Configuration).Execute(false, true, false);
        }

        private void DropSchema()
        {
            new SchemaExport(Configuration).Drop(false, true);
        }
        #endregion
    }
}
