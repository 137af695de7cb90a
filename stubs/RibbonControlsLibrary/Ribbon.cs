/*
 * Stand-in for the WPF ribbon library RibbonControlsLibrary, which no registry here serves: the
 * types the ribbon views use, as plain WPF controls. The ribbon shows its tabs as a tab control
 * and holds an application menu; the ribbon window is a window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls.Ribbon
{
    public class RibbonWindow : Window
    {
    }

    public class RibbonApplicationMenu : ItemsControl
    {
    }

    public class Ribbon : TabControl
    {
        public static readonly DependencyProperty ApplicationMenuProperty =
            DependencyProperty.Register("ApplicationMenu", typeof(RibbonApplicationMenu), typeof(Ribbon));

        public RibbonApplicationMenu ApplicationMenu
        {
            get { return (RibbonApplicationMenu)GetValue(ApplicationMenuProperty); }
            set { SetValue(ApplicationMenuProperty, value); }
        }
    }
}
