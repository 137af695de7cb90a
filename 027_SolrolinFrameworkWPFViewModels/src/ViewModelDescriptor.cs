using System;
using System.Windows;

namespace Solrolin.Framework.WPF.ViewModels
{
    /// <summary>
    /// Pairs a view-model type with the type of the view that shows it.
    /// </summary>
    public interface IViewModelDescriptor
    {
        Type ViewModelType { get; }

        Type ViewType { get; }
    }

    public class ViewModelDescriptor<TViewModel, TView> : IViewModelDescriptor
        where TViewModel : IViewModel
        where TView : FrameworkElement
    {
        public Type ViewModelType
        {
            get { return typeof(TViewModel); }
        }

        public Type ViewType
        {
            get { return typeof(TView); }
        }
    }
}
