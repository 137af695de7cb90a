using Autofac;
using Common.Logging;

namespace Solrolin.Common.XMLDatabase.Module
{
    /// <summary>
    /// Autofac module that registers the XML database document components under string names, so
    /// consumers resolve them with ResolveNamed rather than by type alone.
    /// </summary>
    public class XMLDatabaseModule : Autofac.Module
    {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();
        
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            s_log.Debug(m => m("Registering module Solrolin.Common.XMLDatabase ..."));
            
            s_log.Debug(m => m("Registering default business document factory."));
            // Singleton factory given the business document registration name; it works only
            // because the internal name equals the provided name used in the next registration.
            builder.Register(c => new BusinessDocumentFactory(InternalExtension.XMLDatabase.DefaultBusinessDocument))
                .Named<IBusinessDocumentFactory>(ProvidedExtension.XMLDatabase.DefaultBusinessDocumentFactory)
                .SingleInstance();

            s_log.Debug(m => m("Registering default business document."));
            // Each resolve builds a new business document wrapping a fresh data document, since
            // that registration is also per dependency.
            builder.Register(c => new BusinessDocument(c.ResolveNamed<IDataDocument>(InternalExtension.XMLDatabase.DefaultDataDocument)))
                .Named<IBusinessDocument>(ProvidedExtension.XMLDatabase.DefaultBusinessDocument)
                .InstancePerDependency();

            s_log.Debug(m => m("Registering default data document."));
            // OnActivating sets the transaction manager after construction and before the instance
            // is returned; if nothing is registered under the required name, resolving the data
            // document fails.
            builder.Register(c => new Solrolin.Common.XMLDatabase.ReaderWriter.Xml.XmlDataDocument())
                .OnActivating(handler => handler.Instance.TransactionManager = handler.Context.ResolveNamed<Solrolin.Common.Transactions.ITransactionManager>(RequiredExtension.Transactions.DefaultTransactionManager))
                .Named<IDataDocument>(ProvidedExtension.XMLDatabase.DefaultDataDocument)
                .InstancePerDependency();
        }
    }

    internal static class ProvidedExtension
    {
        internal static class XMLDatabase
        {
            public static string DefaultBusinessDocument = "XMLDatabase.DefaultBusinessDocument";
            public static string DefaultDataDocument = "XMLDatabase.DefaultDataDocument";
            public static string DefaultBusinessDocumentFactory = "XMLDatabase.DefaultBusinessDocumentFactory";
        }
    }

    /// <summary>
    /// Names this module expects another module to have registered in the same container.
    /// </summary>
    internal static class RequiredExtension
    {
        internal static class Transactions
        {
            public static string DefaultTransactionManager = "Transactions.DefaultTransactionManager";
        }
    }

    /// <summary>
    /// Names resolved inside this module; each value must stay equal to its provided counterpart or
    /// the lookups here miss their registration.
    /// </summary>
    internal static class InternalExtension 
    {
        internal static class XMLDatabase
        {
            public static string DefaultBusinessDocument = "XMLDatabase.DefaultBusinessDocument";
            public static string DefaultDataDocument = "XMLDatabase.DefaultDataDocument";
        }
    }
}
