/*
 * Registers the database feature with Autofac. It registers one shared database manager, a ribbon
 * tab whose groups are gathered by name, the ribbon group showing the database content view, a
 * connection dialog and its view descriptor, and a string resource. Named string keys from the
 * extension classes connect these registrations to each other and to other modules. Values such as
 * the data model description, the localizer and the connection data provider are taken from
 * whatever other modules registered under those names.
 */
using Autofac;
using Autofac.Core;
using Common.Logging;
using Solrolin.Common.Database.ViewModels;
using Solrolin.Common.Database.Views;
using Solrolin.Common.Application.Ribbon.ViewModels;
using Solrolin.Framework.WPF.Resources;
using Solrolin.Framework.WPF.ViewModels;
using System.Collections.Generic;

namespace Solrolin.Common.Database.Module
{
    public class DatabaseModule : Autofac.Module
    {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        protected override void Load(Autofac.ContainerBuilder builder)
        {
            base.Load(builder);

            s_log.Debug(m => m("Registering module Solrolin.Common.Database (Database) ..."));
            s_log.Debug(m => m("  Register database manager."));
            // The manager is created with no arguments. Its properties are filled afterwards by
            // the OnActivating handlers, in order, before any consumer receives it. Both strings
            // come from ResolveNamed, so a string must be registered under each name or activation
            // fails. SingleInstance makes every resolution share this one object.
            builder
                .Register<IDatabaseManager>(c => new DatabaseManager())
                    .OnActivating(handler => handler.Instance.DataModelDescription = handler.Context.ResolveNamed<string>(RequiredExtension.Database.DataModelDescription))
                    .OnActivating(handler => handler.Instance.ConfigurationFile = handler.Context.ResolveNamed<string>(OptionalExtension.Database.ConfigurationFile))
                .Named<IDatabaseManager>(ProvidedExtension.Database.DatabaseManager)
                .SingleInstance();

            s_log.Debug(m => m("  Register database ribbon content control."));
            // The internal manager name has the same text as the name the manager is published
            // under, so the view model gets the shared singleton.
            builder
                .Register<IDatabaseRibbonContentViewModel>(c => new DatabaseRibbonContentViewModel(c.ResolveNamed<IDatabaseManager>(InternalExtension.Database.DatabaseManager)))
                .SingleInstance();

            s_log.Debug(m => m("  Register ribbon tabs."));
            // Resolving a named IEnumerable collects every group descriptor registered under that
            // name. With none registered, it yields an empty sequence. The name matches the group
            // registered below, so that group is included. The tab caption is localized once,
            // because the descriptor is a singleton.
            builder
                .Register<IRibbonTabDescriptor>(c => new RibbonTabDescriptor("Database", c.ResolveNamed<IWPFLocalizer>(RequiredExtension.Framework.WPF.Localizer).GetString("Database.Database")))
                    .OnActivating(handler => handler.Instance.RibbonGroupDescriptors = handler.Context.ResolveNamed<IEnumerable<IRibbonGroupDescriptor>>(OptionalExtension.Database.RibbonTabs.Database))
                .Named<IRibbonTabDescriptor>(ProvidedExtension.Application.Ribbon.Tabs)
                .SingleInstance();

            s_log.Debug(m => m("  Register ribbon group 'Database'."));
            // Pairs the ribbon content view model interface with its view. The pair is published
            // under the name the tab above collects.
            builder
                .Register<IRibbonGroupDescriptor>(c => new RibbonGroupDescriptor<IDatabaseRibbonContentViewModel, DatabaseRibbonContentView>("Database", c.ResolveNamed<IWPFLocalizer>(RequiredExtension.Framework.WPF.Localizer).GetString("Database.Database")))
                .Named<IRibbonGroupDescriptor>(InternalExtension.Database.RibbonTabs.Database)
                .SingleInstance();

            s_log.Debug(m => m("  Register connection dialog"));
            // A new dialog view model is created for each dependency. Its title is set first, then
            // its connection data. ResolveOptionalNamed gives null when no provider is registered,
            // so SetConnectionData may receive null.
            builder
                .Register<IConnectionViewModel>(c => new ConnectionViewModel()).OnActivating((handler) => handler.Instance.DisplayName = handler.Context.ResolveNamed<IWPFLocalizer>(RequiredExtension.Framework.WPF.Localizer).GetString("Database.ConnectionDialogTitle"))
                    .OnActivating(handler => handler.Instance.SetConnectionData(handler.Context.ResolveOptionalNamed<IConnectionDataProvider>(RequiredExtension.Database.ConnectionDataProvider)))
                .InstancePerDependency();
            // Published under the dialogs name so the framework can match the connection view
            // model to its view.
            builder
                .Register<IViewModelDescriptor>(c => new ViewModelDescriptor<IConnectionViewModel, ConnectionInfoView>())
                .Named<IViewModelDescriptor>(ProvidedExtension.Framework.WPF.Dialogs)
                .SingleInstance();

            s_log.Debug(m => m("  Register database resource."));
            // Registered without a name, and a new descriptor is created on each resolution.
            builder
                .Register<IResourceDescriptor>(c => new ResourceDescriptor("Solrolin.Common.Database.Resources.StringResources", "Solrolin.Common.Database.GUI"))
                .InstancePerDependency();
        }
    }
}
