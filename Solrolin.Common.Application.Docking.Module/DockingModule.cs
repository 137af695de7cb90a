/*
 * Registers with Autofac one shared docking view-model and a descriptor pairing its interface with
 * its view, each under a string key from ProvidedExtension. When the view-model is first built,
 * activation handlers resolve named collections of document and dockable descriptors, using
 * OptionalExtension keys, and pass them to it.
 */
#region Using Directives

using System.Collections.Generic;
using Autofac;
using Autofac.Core;
using Common.Logging;
using Solrolin.Common.Application.Docking.ViewModels;
using Solrolin.Common.Application.Docking.Views;
using Solrolin.Framework.WPF.ViewModels;

#endregion

namespace Solrolin.Common.Application.Docking.Module
{
  public class DockingModule : Autofac.Module
  {
    static readonly ILog Log = LogManager.GetCurrentClassLogger();

    protected override void Load(ContainerBuilder builder)
    {
      base.Load(builder);

      Log.Debug(m => m("Registering module Solrolin.Common.Application (docking)"));

      Log.Debug(m => m(" Register main window docking content view-model type."));
      builder.Register(c => new ViewModelDescriptor<IDockingViewModel, DockingView>())
        .Named<IViewModelDescriptor>(ProvidedExtension.Application.Docking.DockingContentViewModelDescriptor).SingleInstance();

      Log.Debug(m => m("  Register main window docking content view-model."));
      // Because of SingleInstance, these activation handlers run once for the shared instance,
      // registering documents first and then dockables.
      builder.Register<IDockingViewModel>(c => new DockingViewModel())
        .OnActivating(handler => handler.Instance.RegisterDocuments(handler.Context.ResolveNamed<IEnumerable<IDocumentDescriptor>>(OptionalExtension.Application.Docking.DocumentDescriptors)))
        .OnActivating(handler => handler.Instance.RegisterDockables(handler.Context.ResolveNamed<IEnumerable<IDockableDescriptor>>(OptionalExtension.Application.Docking.DockableDescriptors)))
        .Named<IDockingViewModel>(ProvidedExtension.Application.Docking.DockingContentViewModel).SingleInstance();
    }
  }
}
