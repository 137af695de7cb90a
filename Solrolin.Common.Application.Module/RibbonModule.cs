namespace Solrolin.Common.Application.Module
{
  using System.Collections.Generic;
  using System.Windows;

  using Autofac;
  using global::Common.Logging;

  using Solrolin.Common.Application.Ribbon.ViewModels;
  using Solrolin.Common.Application.Ribbon.Views;
  using Solrolin.Framework;
  using Solrolin.Framework.WPF.ViewModels;

  /// <summary>
  ///   This class implements the module for the ribbon for Solrolin.Common.Applications.
  /// </summary>
  public class RibbonModule : Autofac.Module
  {
    /// <summary>
    ///   The logger.
    /// </summary>
    private static readonly ILog Log = LogManager.GetCurrentClassLogger();

    #region Constructors and Destructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="RibbonModule" /> class.
    /// </summary>
    public RibbonModule()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Override to add registrations to the container.
    /// </summary>
    ///
    /// <param name="builder">
    ///   The builder to register the component with.
    /// </param>
    protected override void Load(ContainerBuilder builder)
    {
      Log.Info(m => m("Registering module Solrolin.Common.Application (ribbon)"));

      Log.Debug(m => m("  Register ribbon view-model type."));
      builder.Register(c => new ViewModelDescriptor<IRibbonViewModel, RibbonView>())
        .Named<IViewModelDescriptor>(ProvidedExtension.Application.Ribbon.RibbonViewModelDescriptor).SingleInstance();

      Log.Debug(m => m("  Register ribbon view-model with the tabs of the modules."));
      builder.Register<IRibbonViewModel>(c => new RibbonViewModel())
        .OnActivating(handler => handler.Instance.RegisterRibbonTabs(handler.Context.ResolveNamed<IEnumerable<IRibbonTabDescriptor>>(OptionalExtension.Application.Ribbon.Tabs)))
        .Named<IRibbonViewModel>(ProvidedExtension.Application.Ribbon.RibbonViewModel).SingleInstance();
    }

    #endregion
  }

  internal static class OptionalExtension
  {
    internal static class Application
    {
      internal static class Ribbon
      {
        public static string Tabs = "Application.Ribbon.Tabs";
      }
    }
  }

  internal static class ProvidedExtension
  {
    internal static class Application
    {
      internal static class Ribbon
      {
        public static string RibbonViewModel = "Application.Ribbon.RibbonViewModel";
        public static string RibbonViewModelDescriptor = "Application.Ribbon.RibbonViewModelDescriptor";
      }
    }
  }
}
