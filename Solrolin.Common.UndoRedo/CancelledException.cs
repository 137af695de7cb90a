/*
 * An exception type whose three constructors only pass the message and inner exception on to
 * Exception.
 */
using System;

namespace Solrolin.Common.UndoRedo
{
  public class CancelledException : Exception
	{
    public CancelledException()
      : base()
    {
    }

    public CancelledException(string text)
      : base(text)
    {
    }

    public CancelledException(string text, Exception innerException)
      : base(text, innerException)
    {
    }
  }
}
