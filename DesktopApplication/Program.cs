/*
 * The desktop application's start: shows the splash screen, composes the modules that make the
 * application in an Autofac container with the names they require, and runs a FrameworkApplication
 * whose entry command shows the main window with the ribbon as its header and the docking area as
 * its main pane. Closing the main window asks FrameworkApplication.CanClose.
 */
using System;
using System.IO;
using System.Windows;
using Autofac;
using Microsoft.Practices.ServiceLocation;
using Solrolin.Common.Application.Docking.Module;
using Solrolin.Common.Application.Docking.ViewModels;
using Solrolin.Common.Application.MainWindow.Module;
using Solrolin.Common.Application.MainWindow.ViewModels;
using Solrolin.Common.Application.Module;
using Solrolin.Common.Application.Ribbon.ViewModels;
using Solrolin.Common.Database.Module;
using Solrolin.Common.Properties.Module;
using Solrolin.Framework;
using Solrolin.Framework.Module;
using Solrolin.Framework.WPF.SplashScreen;
using Solrolin.Framework.WPF.ViewModels;
using ILoadProgress = Solrolin.Framework.ILoadProgress;

namespace Solrolin.DesktopApplication
{
    /// <summary>
    /// Program is both the composition root and the entry command. Main registers this very
    /// instance under "Framework.Program" and resolves it back for FrameworkApplication, so Execute
    /// runs on the object whose _application Main has set.
    /// </summary>
    internal class Program : IEntryPointCommand
    {
        /// <summary>
        /// Assigned in Main before Run. The main window's Closing handler in Execute reads it on
        /// each close attempt.
        /// </summary>
        private FrameworkApplication _application;

        /// <summary>
        /// WPF builds its windows and Application only on a single-threaded apartment thread, and
        /// this attribute makes the main thread one.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Shown before the container is built, so the splash stays up through composition. The
            // handle is filled in Execute once the main window is visible.
            var loadProgress = SplashScreenLoader.Show();
            var info = new FrameworkApplicationInfoProvider("BackEnd", "Back end", "Solrolin", "Solrolin");
            // Created before the container so that exactly this instance can be registered, and
            // its _application set after the build.
            var program = new Program();

            var builder = new ContainerBuilder();
            builder.RegisterModule<FrameworkModule>();
            builder.RegisterModule<FrameworkWPFModule>();
            builder.RegisterModule<ApplicationModule>();
            builder.RegisterModule<DockingModule>();
            builder.RegisterModule<RibbonModule>();
            builder.RegisterModule<PropertiesModule>();
            builder.RegisterModule<DatabaseModule>();
            builder.RegisterModule<CommandModule>();

            // The names the modules require; the application module provides the directory provider.
            builder.RegisterInstance<IFrameworkApplicationInfoProvider>(info).Named<IFrameworkApplicationInfoProvider>("Framework.FrameworkApplicationInfoProvider");
            // Map registers an alias: resolving the first name resolves the second, here the
            // default shutdown handler.
            Map<IFrameworkApplicationShutdownHandler>(builder, "Framework.ApplicationShutdownHandler", "Framework.DefaultApplicationShutdownHandler");
            builder.RegisterInstance<IEntryPointCommand>(program).Named<IEntryPointCommand>("Framework.Program");
            Map<Window>(builder, "Framework.WPF.DialogWindow", "Application.MainWindow.DefaultDialogWindow");
            Map<Window>(builder, "Application.MainWindow.ApplicationMainWindow", "Application.MainWindow.DefaultMainWindow");
            // Not a Map, because the alias changes the service type: the default content view
            // model, resolved as IMainWindowContentViewModel, is served as IViewModel.
            builder.Register<IViewModel>(c => c.ResolveNamed<IMainWindowContentViewModel>("Application.MainWindow.DefaultContentViewModel"))
                   .Named<IViewModel>("Application.MainWindow.ContentViewModel");
            Map<IViewModelDescriptor>(builder, "Application.MainWindow.ContentViewModelDescriptor", "Application.MainWindow.DefaultContentViewModelDescriptor");
            builder.RegisterInstance(AppDomain.CurrentDomain.BaseDirectory).Named<string>("Database.DataModelDescription");
            builder.RegisterInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hibernate.cfg.xml")).Named<string>("Database.ConfigurationFile");

            // The container, and the components it disposes, live until Run returns.
            using (var container = builder.Build())
            {
                var locator = container.ResolveNamed<IServiceLocator>("Framework.ServiceLocator");
                // Set before Run, because Execute resolves everything through
                // ServiceLocator.Current. The lambda returns the same locator on each call.
                ServiceLocator.SetLocatorProvider(() => locator);

                program._application = new FrameworkApplication(info, container.ResolveNamed<IFrameworkDirectoryProvider>("Framework.FrameworkDirectoryProvider"),
                                                                container.ResolveNamed<IEntryPointCommand>("Framework.Program"));
                program._application.SetLoadProgress(loadProgress);
                program._application.Run();
            }
        }

        private static void Map<T>(ContainerBuilder builder, string name, string target)
        {
            // The delegate runs on each resolve of the alias, so the object returned is whatever
            // the target's own registration yields.
            builder.Register(c => c.ResolveNamed<T>(target)).Named<T>(name);
        }

        public void Execute(RunMode runMode, ILoadProgress loadProgress = null)
        {
            // With OnMainWindowClose, the application shuts down as soon as the window passed to
            // Run closes.
            var application = new System.Windows.Application { ShutdownMode = ShutdownMode.OnMainWindowClose };

            var content = ServiceLocator.Current.GetInstance<IMainWindowContentViewModel>("Application.MainWindow.DefaultContentViewModel");
            // Each descriptor's data template is registered before its view model is set: the
            // ribbon's for the header, the docking area's for the main pane.
            content.RegisterDataTemplate(ServiceLocator.Current.GetInstance<IViewModelDescriptor>("Application.Ribbon.RibbonViewModelDescriptor"));
            content.Header = ServiceLocator.Current.GetInstance<IRibbonViewModel>("Application.Ribbon.RibbonViewModel");
            content.RegisterDataTemplate(ServiceLocator.Current.GetInstance<IViewModelDescriptor>("Application.Docking.DockingContentViewModelDescriptor"));
            content.MainPane = ServiceLocator.Current.GetInstance<IDockingViewModel>("Application.Docking.DockingContentViewModel");

            var window = ServiceLocator.Current.GetInstance<Window>("Application.MainWindow.ApplicationMainWindow");
            // Cancelling keeps the window, and so the application, open whenever CanClose returns
            // false.
            window.Closing += (sender, e) => e.Cancel = !_application.CanClose();
            window.Show();
            // Filled only after Show, so the splash reports completion once the window is on
            // screen. A null handle is skipped.
            if (loadProgress != null)
                loadProgress.SetFull();

            // Blocks until the application shuts down, which happens after the main window closes.
            application.Run(window);
        }
    }
}
