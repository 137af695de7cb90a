/*
 * Holds a delegate strongly, or holds its target weakly so that the subscription does not keep
 * the subscriber alive. A weakly held delegate is rebuilt from its target and method on each read,
 * and reads as null once the target has been collected.
 */
namespace Solrolin.Framework.Events
{
   using System;
   using System.Reflection;

   public class DelegateReference : IDelegateReference
   {
      private readonly Delegate _delegate;
      private readonly WeakReference _target;
      private readonly MethodInfo _method;
      private readonly Type _delegateType;

      public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
      {
         if (keepReferenceAlive || @delegate.Target == null)
         {
            _delegate = @delegate;
         }
         else
         {
            _target = new WeakReference(@delegate.Target);
            _method = @delegate.Method;
            _delegateType = @delegate.GetType();
         }
      }

      public Delegate Target
      {
         get
         {
            if (_delegate != null)
               return _delegate;

            var target = _target.Target;
            return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
         }
      }
   }
}
