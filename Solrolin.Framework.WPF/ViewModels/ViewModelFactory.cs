/*
 * Creates view models through the service locator, by type or by service name, and makes the
 * given view model their parent.
 */
using System;
using Microsoft.Practices.ServiceLocation;

namespace Solrolin.Framework.WPF.ViewModels
{
    /// <summary>
    /// Every method resolves through ServiceLocator.Current, so a locator must be set before any
    /// view model is created.
    /// </summary>
    public static class ViewModelFactory
    {
        public static TViewModel CreateViewModel<TViewModel>(IViewModel parent) where TViewModel : IViewModel
        {
            // Resolves the default registration of TViewModel.
            return SetParent(ServiceLocator.Current.GetInstance<TViewModel>(), parent);
        }

        public static TViewModel CreateViewModel<TViewModel>(IViewModel parent, string serviceName) where TViewModel : IViewModel
        {
            // Resolves the registration of TViewModel under the given service name.
            return SetParent(ServiceLocator.Current.GetInstance<TViewModel>(serviceName), parent);
        }

        public static TViewModel CreateViewModel<TViewModel>(Type viewModelType, IViewModel parent) where TViewModel : IViewModel
        {
            // Resolves by runtime type, then casts; an instance that is not a TViewModel throws
            // InvalidCastException.
            return SetParent((TViewModel)ServiceLocator.Current.GetInstance(viewModelType), parent);
        }

        public static IViewModel CreateViewModel(Type type, IViewModel parent)
        {
            // The non-generic form goes through the Type overload with IViewModel as the result
            // type.
            return CreateViewModel<IViewModel>(type, parent);
        }

        private static TViewModel SetParent<TViewModel>(TViewModel viewModel, IViewModel parent) where TViewModel : IViewModel
        {
            // A null result from the locator is returned as is, without setting a parent.
            if (viewModel != null)
                viewModel.Parent = parent;
            return viewModel;
        }
    }
}
