/*
 * Registers a shared TransactionManager with Autofac as a named ITransactionManager, to be
 * resolved by the key in ProvidedExtension.
 */
namespace Solrolin.Common.Transactions.Module
{
	using Autofac;

	using global::Common.Logging;

	using Solrolin.Common.Transactions.ASC;

	public class TransactionsModule : Module
	{
		private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);

			s_log.Debug(m => m("Registering module Solrolin.Common.Transactions ..."));

			// SingleInstance makes OnActivating run once per container, so the handler with an
			// empty name is created once, before the first resolve returns.
			builder.Register(c => new TransactionManager())
				.OnActivating(handler => handler.Instance.CreateTransactionHandler(string.Empty))
				.Named<ITransactionManager>(ProvidedExtension.Transactions.DefaultTransactionManager)
				.SingleInstance();
		}
	}
}
