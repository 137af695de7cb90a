/*
 * Code-behind for the Test XAML view; the constructor loads its markup.
 */
namespace Solrolin.Common.Database
{
    public partial class Test
    {
        public Test()
        {
            InitializeComponent();
        }
    }
}
