namespace Solrolin.Framework
{
   using System.Collections.Generic;
   using Solrolin.Framework.Commands;
   using Solrolin.Framework.Validation;

   /// <summary> Represnts an interface for startup commands. </summary>
   public interface IStartupCommand : ICommand
   {
      /// <summary>
      /// Gets or sets the identifier.
      /// </summary>
      /// <value>The identifier.</value>
      [NotNullOrEmpty, FriendlyNameRegex]
      string Id { get; set; }

      /// <summary>
      ///   Gets the Ids the current command should be run before (ascending).
      /// </summary>
      /// <value>The command identifiers.</value>
      [NotNull]
      IEnumerable<string> Before { get; }

      /// <summary>
      /// Gets the Ids the current command must run after.
      /// </summary>
      /// <value>The after.</value>
      [NotNull]
      IEnumerable<string> After { get; }
   }
}
