using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.MainWindow.ViewModels
{
    /// <summary>
    /// The model of the main window: the view model of its content.
    /// </summary>
    public interface IMainWindowModel
    {
        IViewModel ContentViewModel { get; }
    }

    /// <summary>
    /// The content of the main window: a header, a footer and the panes between them.
    /// </summary>
    public interface IMainWindowContentViewModel : IViewModel
    {
        IViewModel Header { get; set; }
        IViewModel Footer { get; set; }
        IViewModel LeftPane { get; set; }
        IViewModel MainPane { get; set; }
        IViewModel RightPane { get; set; }
    }

    public interface ITestViewModel : IViewModel
    {
    }
}
