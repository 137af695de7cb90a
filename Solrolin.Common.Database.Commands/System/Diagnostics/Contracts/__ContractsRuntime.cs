/*
 * Checks a precondition and, when it is false, raises the contract-failed event, asserts in debug
 * builds, and throws an exception of the caller's chosen type, built by reflection.
 */
using System.Runtime.ConstrainedExecution;

namespace System.Diagnostics.Contracts
{
   internal static class __ContractsRuntime
   {
      // Called when an external contract facility is not present. (Can abort, log, or no-op.)
      [DebuggerNonUserCode]
      [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
      internal static void Requires<TException>(bool condition, string message, string conditionText) where TException : Exception
      {
         if (!condition)
         {
            string failureDescription = Diagnostics.Contracts.Internal.ContractHelper.RaiseContractFailedEvent(
               Diagnostics.Contracts.ContractFailureKind.Precondition, message, conditionText, null);

            // The assert runs only when the event returned a description.
            if (failureDescription != null)
            {
               Diagnostics.Debug.Assert(false, failureDescription);
            }

            Exception exceptionToThrow = null;
            var constructorInfo = typeof(TException).GetConstructor(new Type[] {typeof(string), typeof(string)});
            if (constructorInfo != null)
            {
               // Two-string constructors differ in order: ArgumentNullException takes paramName
               // first, so the message goes there, while other types get the description first.
               if (constructorInfo.GetParameters()[0].Name == "paramName")
                  exceptionToThrow = constructorInfo.Invoke(new object[] {message, failureDescription}) as Exception;
               else
                  exceptionToThrow = constructorInfo.Invoke(new object[] {failureDescription, message}) as Exception;
            }
            else
            {
               // Falls back to a single-string constructor that takes only the description.
               constructorInfo = typeof (TException).GetConstructor(new Type[] {typeof (string)});
               if (constructorInfo != null)
                  exceptionToThrow = constructorInfo.Invoke(new object[] {failureDescription}) as Exception;
            }

            // Without a usable constructor, ArgumentException is thrown, with the message as its
            // parameter name.
            if (exceptionToThrow == null)
               throw new ArgumentException(failureDescription, message);

            throw exceptionToThrow;
         }
      }
   }
}
