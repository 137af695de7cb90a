/*
 * Gives shutdown-request handlers a write-only view of a shutdown context. Reject and AddRepulse
 * forward straight to the context passed in, and nothing here exposes the collected outcome.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace Solrolin.Framework
{
	public class FrameworkApplicationShutdownRequestEventArgs : EventArgs
	{
		public FrameworkApplicationShutdownRequestEventArgs(
			[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by CodeContracts." )] IFrameworkApplicationShutdownContext context )
		{
            Contract.Requires<ArgumentNullException>( context != null );

			_context = context;
		}

		public void Reject( IFrameworkApplicationShutdownRejection rejection )
		{
            Contract.Requires<ArgumentNullException>(rejection != null);

			// With FrameworkApplicationShutdownContext as the context, a second rejection replaces
			// the first.
			_context.Reject( rejection );
		}

		public void AddRepulse( IFrameworkApplicationShutdownRepulse repulse )
		{
            Contract.Requires<ArgumentNullException>(repulse != null);

			_context.AddRepulse( repulse );
		}

		private readonly IFrameworkApplicationShutdownContext _context;
	}
}
