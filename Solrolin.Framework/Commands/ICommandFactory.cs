namespace Solrolin.Framework.Commands
{
   using Solrolin.Framework.Validation;

   /// <summary>
   /// Representrs a factory for commands.
   /// </summary>
   public interface ICommandFactory
   {
      /// <summary>
      /// Create a new command.
      /// </summary>
      /// <typeparam name="TCommand">The command type.</typeparam>
      /// <returns>A new <see cref="ICommand" /> implementation of requested type.</returns>
      [NotNull]
      TCommand CreateCommand<TCommand> () where TCommand : ICommand;

      /// <summary>
      /// Create a new command.
      /// </summary>
      /// <typeparam name="TCommand">The command type.</typeparam>
      /// <param name="serviceName">The named service.</param>
      /// <returns>A new <see cref="ICommand" /> implementation of requested type.</returns>
      [NotNull]
      TCommand CreateCommand<TCommand> ( [NotNullOrEmpty] string serviceName ) where TCommand : ICommand;
   }
}
