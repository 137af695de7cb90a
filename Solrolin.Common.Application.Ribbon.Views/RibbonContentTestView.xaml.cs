namespace Solrolin.Common.Application.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for RibbonContentTestView.xaml
    /// </summary>
    public partial class RibbonContentTestView
    {
        public RibbonContentTestView()
        {
            InitializeComponent();
        }
    }
}
