/*
 * Holds the string keys that name container registrations: OptionalExtension keys name the
 * descriptor collections the module consumes, and ProvidedExtension keys name what it registers
 * itself.
 */
#region Using Directives

using System;

#endregion

namespace Solrolin.Common.Application.Docking.Module
{
  internal static class OptionalExtension
  {
    internal static class Application
    {
      internal static class Docking
      {
        /// <summary>
        /// Descriptors must be registered under exactly these names for the module's lookups to
        /// reach them.
        /// </summary>
        public static String DockableDescriptors = "Application.Docking.DockableDescriptors";
        public static String DocumentDescriptors = "Application.Docking.DocumentDescriptors";
      }
    }
  }
  internal static class ProvidedExtension
  {
    internal static class Application
    {
      internal static class Docking
      {
        public static String DockingContentViewModel = "Application.Docking.DockingContentViewModel";
        public static String DockingContentViewModelDescriptor = "Application.Docking.DockingContentViewModelDescriptor";
      }
    }
  }
}
