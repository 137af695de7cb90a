/*
 * Collects the answers of shutdown listeners: one rejection that blocks the shutdown and any
 * number of repulses that object to it. IsRejected and IsRepulsed are worked out from that state
 * on each read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Solrolin.Framework
{
	public class FrameworkApplicationShutdownContext : IFrameworkApplicationShutdownContext
	{
		#region IFrameworkApplicationShutdownContext Members

		public void Reject( IFrameworkApplicationShutdownRejection rejection )
		{
			Contract.Requires<ArgumentNullException>( rejection != null );

			// A later call replaces an earlier rejection, so only the last one is kept.
			Rejection = rejection;
		}

		public void AddRepulse( IFrameworkApplicationShutdownRepulse repulse )
		{
			Contract.Requires<ArgumentNullException>( repulse != null );

			// Repulses accumulate in call order; the same repulse added twice appears twice.
			_repulses.Add( repulse );
		}

		public bool IsRejected
		{
			get
			{
				var result = Rejection != null;

				Contract.Ensures( result == false || Rejection != null );

				return result;
			}
		}

		public bool IsRepulsed
		{
			get
			{
				var result = _repulses.Count != 0;

				Contract.Ensures( result == false || Repulses.Any() );

				return result;
			}
		}

		public IFrameworkApplicationShutdownRejection Rejection { get; private set; }

		public IEnumerable<IFrameworkApplicationShutdownRepulse> Repulses
		{
			get
			{
				// Returns the backing list itself, so a sequence taken earlier shows repulses
				// added later.
				var result = _repulses;

				Contract.Ensures( result != null );

				return result;
			}
		}

		#endregion

		private readonly List<IFrameworkApplicationShutdownRepulse> _repulses = new List<IFrameworkApplicationShutdownRepulse>();
	}
}
