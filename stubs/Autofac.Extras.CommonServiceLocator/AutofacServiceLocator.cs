/*
 * Stand-in for the package Autofac.Extras.CommonServiceLocator, which no registry here serves: a
 * CommonServiceLocator over an Autofac component context. Services asked for by name resolve to
 * null when nothing is registered under that name, as the framework's callers expect when they
 * fall back to another name; services asked for by type alone must be registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Autofac
{
    public class AutofacServiceLocator : ServiceLocatorImplBase
    {
        private readonly IComponentContext _context;

        public AutofacServiceLocator(IComponentContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            _context = context;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? _context.Resolve(serviceType) : _context.ResolveOptionalService(new Autofac.Core.KeyedService(key, serviceType));
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return ((IEnumerable)_context.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType))).Cast<object>();
        }
    }
}
