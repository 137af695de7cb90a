/*
 * Registers the WPF-layer services, a dialog view-model and a localizer, each under its own name.
 * A new dialog view-model is created for every resolve, and each instance gets the named dialog
 * descriptors before it is handed out. The localizer is one shared instance that is given all
 * resource descriptors when it is first activated.
 */
using System.Collections.Generic;
using Autofac;
using Common.Logging;
using JetBrains.Annotations;
using Solrolin.Framework.WPF.Resources;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Framework.Module
{
    /// <summary>
    /// Autofac module for Solrolin.Framework.WPF.
    /// </summary>
    public class FrameworkWPFModule : Autofac.Module
    {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        /// <inheritdoc />
        protected override void Load([NotNull] ContainerBuilder builder)
        {
            base.Load(builder);
            s_log.Debug(m => m("Registering Solrolin.Framework.WPF ..."));
            s_log.Debug(m => m("Registering dialog view-model. "));
            builder.Register<IDialogViewModel>(c => new DialogViewModel())
                .OnActivating(handler =>
                {
                    var dialogViewModel = (IViewModel)handler.Instance;
                    // Resolving an IEnumerable under this name collects every IViewModelDescriptor
                    // registered with the Dialogs name. If none are registered, the sequence is
                    // empty rather than an error.
                    var viewModelDescriptors = handler.Context.ResolveNamed<IEnumerable<IViewModelDescriptor>>(OptionalExtension.Framework.WPF.Dialogs);
                    dialogViewModel.RegisterDataTemplates(viewModelDescriptors);
                })
                .Named<IDialogViewModel>(InternalExtension.Framework.WPF.DialogViewModel)
                .InstancePerDependency();

            s_log.Debug(m => m("Registering WPFLocalizer. "));
            builder.Register<IWPFLocalizer>(c => new WPFLocalizer())
                .Named<IWPFLocalizer>(ProvidedExtension.Framework.WPF.Localizer)
                .OnActivating(handler =>
                {
                    // Because of SingleInstance, this runs only once, on the first resolve, so the
                    // localizer holds the resource descriptors present in the container at that
                    // time.
                    handler.Instance.RegisterResources(handler.Context.Resolve<IEnumerable<IResourceDescriptor>>());
                })
                .SingleInstance();
        }
    }
}
