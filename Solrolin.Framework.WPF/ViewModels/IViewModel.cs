using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace Solrolin.Framework.WPF.ViewModels
{
    /// <summary>
    /// A screen model: named, shown through the views registered on its data template selector, and
    /// the parent of the view models it creates.
    /// </summary>
    public interface IViewModel
    {
        /// <summary>Gets or sets the unique name this view model is registered under.</summary>
        string Name { get; set; }

        string DisplayName { get; set; }

        ImageSource Icon { get; set; }

        IViewModel Parent { get; set; }

        /// <summary>Gets or sets the view model shown on top of this one, such as a dialog's.</summary>
        IViewModel SubViewModel { get; set; }

        /// <summary>Gets the selector of the views registered for the view models this one shows.</summary>
        DataTemplateSelector DataTemplateSelector { get; }

        TViewModel CreateViewModel<TViewModel>() where TViewModel : IViewModel;

        TViewModel CreateViewModel<TViewModel>(Type viewModelType) where TViewModel : IViewModel;

        IViewModel CreateViewModel(Type type);

        void RegisterDataTemplate(IViewModelDescriptor descriptor);

        void RegisterDataTemplates(IEnumerable<IViewModelDescriptor> descriptors);
    }
}
