/*
 * Holds the name under which the transactions module registers its default transaction manager.
 */
namespace Solrolin.Common.Transactions.Module
{
    internal static class ProvidedExtension
    {        
        internal static class Transactions
        {
            public static string DefaultTransactionManager = "Transactions.DefaultTransactionManager";
        }
    }
}
