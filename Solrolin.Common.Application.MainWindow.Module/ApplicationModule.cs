/*
 * Registers a framework directory provider, the main window, its model, a content view-model, a
 * view-model descriptor and a dialog window with an Autofac container, logging each step at debug
 * level. Components are keyed by string names. ProvidedExtension holds the names this module
 * registers under. RequiredExtension holds names it resolves or passes on without registering them
 * itself. Every registration is a singleton except the dialog window, which is created on each
 * resolve and owned by the window named ApplicationMainWindow.
 */
using System.Windows;
using Autofac;
using Autofac.Core;
using Common.Logging;
using Solrolin.Framework;
using Solrolin.Framework.WPF.ViewModels;
using Solrolin.Common.Application.MainWindow.ViewModels;
using Solrolin.Common.Application.MainWindow.Views;

  namespace Solrolin.Common.Application.MainWindow.Module {
  public class ApplicationModule : Autofac.Module
  {
    private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Override to add registrations to the container.
    /// </summary>
    /// <remarks>
    /// Note that the ContainerBuilder parameter is unique to this module.
    /// </remarks>
    /// <param name="builder">The builder through which components can be
    /// registered.</param>
    protected override void Load(ContainerBuilder builder)
    {
      base.Load(builder);

      #region Framework

      s_log.Debug(m => m("Registering module Solrolin.Common.Application (application)"));

      #region FrameworkDirectoryProvider
      s_log.Debug(m => m("  Register FrameworkDirectoryProvider."));
      // The provider is built from the application info provider resolved by name, and because the
      // registration is a singleton, Init runs once, when the single instance is first activated.
      builder.Register<IFrameworkDirectoryProvider>(c => new FrameworkDirectoryProvider(c.ResolveNamed<IFrameworkApplicationInfoProvider>(RequiredExtension.Framework.FrameworkApplicationInfoProvider)))
             .Named<IFrameworkDirectoryProvider>(ProvidedExtension.Framework.FrameworkDirectoryProvider)
             .OnActivated(handler => handler.Instance.Init())
             .SingleInstance();
      #endregion

      #endregion

      #region Application

      #region MainWindow

      s_log.Debug(m => m("Register main window model."));
      // The model is given the content view-model's registration name as a string, not an
      // instance. OnActivating casts it to IViewModel, so activation throws InvalidCastException
      // if the concrete model does not implement that interface. The descriptor it registers is
      // resolved by the RequiredExtension name. The registration is unnamed, which is why the
      // window below can get it with a plain Resolve.
      builder.Register<IMainWindowModel>(c => new MainWindowModel(
                              RequiredExtension.Application.MainWindow.ContentViewModel))
             .OnActivating((handler) => ((IViewModel)handler.Instance).RegisterDataTemplate(
                               handler.Context.ResolveNamed<IViewModelDescriptor>(RequiredExtension.Application.MainWindow.ContentViewModelDescriptor)))
             .SingleInstance();

      s_log.Debug(m => m("  Register default main window."));
      // The title comes from the application info provider's display name. DataContext is the
      // singleton model, so the window and anything else resolving IMainWindowModel share one
      // instance.
      builder.Register(c => new Views.MainWindow
                {
                    Title = c.ResolveNamed<IFrameworkApplicationInfoProvider>(RequiredExtension.Framework.FrameworkApplicationInfoProvider).ApplicationDisplayName,
                    DataContext = c.Resolve<IMainWindowModel>()
                })
             .Named<Window>(ProvidedExtension.Application.MainWindow.DefaultMainWindow)
             .SingleInstance();

      s_log.Debug(m => m(" Register main window content view-model descriptor."));
      // Pairs the IMainWindowContentViewModel interface with the MainWindowContentView view.
      builder.Register<IViewModelDescriptor>(c => new ViewModelDescriptor<IMainWindowContentViewModel, MainWindowContentView>())
             .Named<IViewModelDescriptor>(ProvidedExtension.Application.MainWindow.DefaultContentViewModelDescriptor)
             .SingleInstance();

      s_log.Debug(m => m("  Register MainWindowContentViewModel."));
      builder.Register<IMainWindowContentViewModel>(c => new MainWindowContentViewModel())
             .Named<IMainWindowContentViewModel>(ProvidedExtension.Application.MainWindow.DefaultContentViewModel)
             .SingleInstance();

      #region DialogWindow

      s_log.Debug(m => m("Registering default dialog window. "));
      // Each resolve yields a new dialog. Owner is set after construction in OnActivated, so
      // resolving a dialog also resolves the window named ApplicationMainWindow. Autofac throws if
      // no component is registered under that name.
      builder.Register<Window>(c => new DialogWindow())
             .OnActivated(handler => handler.Instance.Owner = handler.Context.ResolveNamed<Window>(RequiredExtension.Application.MainWindow.ApplicationMainWindow))
             .Named<Window>(ProvidedExtension.Application.MainWindow.DefaultDialogWindow)
             .InstancePerDependency();

      #endregion

      #endregion

      #endregion
    }
  }

  /// <summary>
  /// Names under which this module registers its components, for other modules to resolve.
  /// </summary>
  internal static class ProvidedExtension {
    internal static class Framework {
      public static string FrameworkDirectoryProvider = "Framework.FrameworkDirectoryProvider";
    }

    internal static class Application {
      internal static class MainWindow {
        public static string DefaultContentViewModel = "Application.MainWindow.DefaultContentViewModel";
        public static string DefaultContentViewModelDescriptor = "Application.MainWindow.DefaultContentViewModelDescriptor";
        public static string DefaultDialogWindow = "Application.MainWindow.DefaultDialogWindow";
        public static string DefaultMainWindow = "Application.MainWindow.DefaultMainWindow";
      }
    }
  }

  /// <summary>
  /// Names this module resolves from the container or hands to constructors, but does not register
  /// itself.
  /// </summary>
  internal static class RequiredExtension {
    internal static class Framework {
      public static string FrameworkApplicationInfoProvider = "Framework.FrameworkApplicationInfoProvider";
      internal static class WPF {
        public static string DialogWindow = "Framework.WPF.DialogWindow";
      }
    }

    internal static class Application {
      internal static class MainWindow {
        public static string ApplicationMainWindow = "Application.MainWindow.ApplicationMainWindow";
        public static string ContentViewModel = "Application.MainWindow.ContentViewModel";
        public static string ContentViewModelDescriptor = "Application.MainWindow.ContentViewModelDescriptor";
      }
    }
  }
}
