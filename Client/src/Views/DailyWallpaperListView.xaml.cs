/*
 * Code-behind whose only work is building the page's XAML-defined component tree through
 * InitializeComponent.
 */
using Client.ViewModels;

namespace Client.Views
{
    public partial class DailyWallpaperListView
    {
        public DailyWallpaperListView()
        {
            InitializeComponent();
        }
    }
}
