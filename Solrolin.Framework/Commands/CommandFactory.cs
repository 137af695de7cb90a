namespace Solrolin.Framework.Commands
{
   using Microsoft.Practices.ServiceLocation;

   /// <summary>
   ///   Creates the commands registered with the service locator, by type or by service name.
   /// </summary>
   public class CommandFactory : ICommandFactory
   {
      /// <summary>
      ///   Gets the command factory the application registered as "Framework.CommandFactory".
      /// </summary>
      public static ICommandFactory GetInstance()
      {
         return ServiceLocator.Current.GetInstance<ICommandFactory>("Framework.CommandFactory");
      }

      public TCommand CreateCommand<TCommand>() where TCommand : ICommand
      {
         return ServiceLocator.Current.GetInstance<TCommand>();
      }

      public TCommand CreateCommand<TCommand>(string serviceName) where TCommand : ICommand
      {
         return ServiceLocator.Current.GetInstance<TCommand>(serviceName);
      }
   }
}
