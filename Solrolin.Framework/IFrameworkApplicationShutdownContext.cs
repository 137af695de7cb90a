namespace Solrolin.Framework
{
   using System.Collections.Generic;
   using Solrolin.Framework.Validation;

   /// <summary> Defines the context while shutdown processing is in progress. </summary>
   public interface IFrameworkApplicationShutdownContext
   {
      /// <summary> Gets a value indicating whether one or more listeners rejected shutting down the application. </summary>
      /// <value> <see langword="true" /> if shutdown was rejected, <see langword="false" /> otherwise. </value>
      bool IsRejected { get; }

      /// <summary> Gets a value indicating whether one or more listeners search time to finish pending operations. </summary>
      /// <value> <see langword="true" /> if shutdown is temporarily delayed, <see langword="false" /> otherwise. </value>
      bool IsRepulsed { get; }

      /// <summary> Gets the rejection. </summary>
      /// <value> The rejection.Can be <see langword="null" />. </value>
      [CanBeNull]
      IFrameworkApplicationShutdownRejection Rejection { get; }

      /// <summary> Gets the repulses. </summary>
      /// <value> The repulses. Will never be <see langword="null" />, but can be empty. </value>
      [NotNull]
      IEnumerable<IFrameworkApplicationShutdownRepulse> Repulses { get; }

      /// <summary> Rejects the specified rejection. </summary>
      /// <param name="rejection">The rejection.</param>
      void Reject ( [NotNull] IFrameworkApplicationShutdownRejection rejection );

      /// <summary> Adds a repulse. </summary>
      /// <param name="repulse">The repulse.</param>
      void AddRepulse ( [NotNull] IFrameworkApplicationShutdownRepulse repulse );
   }
}
