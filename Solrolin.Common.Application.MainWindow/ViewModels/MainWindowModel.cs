using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.MainWindow.ViewModels
{
    public class MainWindowModel : ViewModel, IMainWindowModel
    {
        #region Private Fields

        private IViewModel _contentViewModel;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowModel"/> class.
        /// </summary>
        public MainWindowModel() : this(null)
        {
           
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowModel"/> class.
        /// </summary>
        /// <param name="serviceNameContentViewModel">The service name of the content view model.</param>
        public MainWindowModel(string serviceNameContentViewModel)
        {
            ContentViewModel = ViewModelFactory.CreateViewModel<IViewModel>(this, serviceNameContentViewModel);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the content view model.
        /// </summary>
        public IViewModel ContentViewModel
        {
            get { return _contentViewModel; }
            private set { _contentViewModel = value; NotifyPropertyChanged("ContentViewModel"); }
        }
        #endregion 

    }
}
