using System;
using System.Windows;

namespace Solrolin.Framework.WPF.ViewModels
{
    /// <summary>
    /// Pairs a view-model type with the data template of the view that shows it.
    /// </summary>
    public interface IViewModelDescriptor
    {
        Type ViewModelType { get; }

        DataTemplate DataTemplate { get; }
    }

    public class ViewModelDescriptor<TViewModel, TView> : IViewModelDescriptor
        where TViewModel : IViewModel
        where TView : FrameworkElement
    {
        private DataTemplate _dataTemplate;

        public Type ViewModelType
        {
            get { return typeof(TViewModel); }
        }

        /// <summary>Gets the template that creates a TView, whose data context is the view model.</summary>
        public DataTemplate DataTemplate
        {
            get { return _dataTemplate ?? (_dataTemplate = new DataTemplate(typeof(TViewModel)) { VisualTree = new FrameworkElementFactory(typeof(TView)) }); }
        }
    }
}
