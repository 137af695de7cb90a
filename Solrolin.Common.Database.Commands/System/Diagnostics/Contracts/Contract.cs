/*
 * The project's own contract class, compiled into every project beside __ContractsRuntime, so that
 * the calls of uncompiled-by-the-rewriter code behave as rewritten code does: Requires<TException>
 * checks its condition through __ContractsRuntime, while the other members keep the framework's
 * Conditional attributes and vanish from builds without CONTRACTS_FULL.
 */
namespace System.Diagnostics.Contracts
{
   internal static class Contract
   {
      [DebuggerNonUserCode]
      public static void Requires<TException>(bool condition) where TException : Exception
      {
         __ContractsRuntime.Requires<TException>(condition, null, null);
      }

      [Conditional("CONTRACTS_FULL")]
      public static void Requires(bool condition)
      {
         Requires<ArgumentException>(condition);
      }

      [Conditional("CONTRACTS_FULL")]
      public static void Requires(bool condition, string userMessage)
      {
         __ContractsRuntime.Requires<ArgumentException>(condition, userMessage, null);
      }

      [Conditional("CONTRACTS_FULL")]
      public static void Ensures(bool condition)
      {
      }

      [Conditional("CONTRACTS_FULL")]
      public static void Ensures(bool condition, string userMessage)
      {
      }

      [Conditional("CONTRACTS_FULL")]
      public static void Invariant(bool condition)
      {
      }

      [Conditional("DEBUG")]
      [Conditional("CONTRACTS_FULL")]
      public static void Assert(bool condition)
      {
         Debug.Assert(condition);
      }

      public static T Result<T>()
      {
         return default(T);
      }
   }
}
