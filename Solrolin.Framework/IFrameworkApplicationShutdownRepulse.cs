namespace Solrolin.Framework
{
   using Solrolin.Framework.Commands;
   using Solrolin.Framework.Validation;

   /// <summary>
   /// Provides information about a shutdown preventing operation.
   /// </summary>
   public interface IFrameworkApplicationShutdownRepulse
   {
      /// <summary>
      /// Gets the type.
      /// </summary>
      /// <value>The type.</value>
      [NotNullOrEmpty]
      string Type { get; }

      /// <summary>
      /// Gets the name.
      /// </summary>
      /// <value>The name.</value>
      [NotNullOrEmpty]
      string Name { get; }

      /// <summary>
      /// Gets the info.
      /// </summary>
      /// <value>The info.</value>
      [NotNullOrEmpty]
      string Info { get; }

      /// <summary>
      /// Gets the task.
      /// </summary>
      /// <value>The task.</value>
      [NotNull]
      ICommand Task { get; }
   }
}
