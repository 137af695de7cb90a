using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Application.MainWindow.ViewModels
{
    public class TestViewModel : ViewModel, ITestViewModel
    {
         #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="TestViewModel"/> class.
        /// </summary>
        /// <param name="parentViewModel">The parent view model.</param>
        /// <param name="displayName">Display Name</param>
        public TestViewModel(IViewModel parentViewModel, string displayName) : base(parentViewModel, displayName)
        {
        }

        #endregion
    }
}
