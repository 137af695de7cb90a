/*
 * Event data carrying a single exception; the invariant and the getter's postcondition state it is
 * never null, and only this class can set it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Security.Permissions;

namespace Solrolin.Framework
{
	public class ExceptionEventArgs : EventArgs
	{
		private Exception _exception;

		public ExceptionEventArgs( Exception exception )
		{
			Exception = exception;
		}

		public Exception Exception
		{
			get
			{
				var result = _exception;

				Contract.Ensures( result != null );

				return result;
			}
            private set
            {
                Contract.Requires( value != null );

                _exception = value;
            }
		}

		[ContractInvariantMethod]
		protected virtual void _ContractInvariant()
		{
			Contract.Invariant( _exception != null );
		}
	}
}
