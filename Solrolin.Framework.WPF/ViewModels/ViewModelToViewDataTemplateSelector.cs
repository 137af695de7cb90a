/*
 * Selects, for a view model shown in a content control, the data template of the view registered
 * for its type. A view model of a type no descriptor here names is looked up in the
 * selector of the owning view model's parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Solrolin.Framework.WPF.ViewModels
{
    public class ViewModelToViewDataTemplateSelector : DataTemplateSelector
    {
        private readonly IViewModel _viewModel;
        private readonly List<IViewModelDescriptor> _descriptors = new List<IViewModelDescriptor>();

        public ViewModelToViewDataTemplateSelector(IViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Register(IViewModelDescriptor descriptor)
        {
            _descriptors.Add(descriptor);
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var descriptor = item == null ? null : _descriptors.FirstOrDefault(d => d.ViewModelType.IsInstanceOfType(item));
            if (descriptor == null)
            {
                var parent = _viewModel.Parent;
                return parent != null ? parent.DataTemplateSelector.SelectTemplate(item, container) : base.SelectTemplate(item, container);
            }

            return descriptor.DataTemplate;
        }
    }
}
