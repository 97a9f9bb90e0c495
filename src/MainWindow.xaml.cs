using System.Windows;

namespace Talmevel.Recorder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the tab; the tabs stand in the order of ManagerTab.
        /// </summary>
        public void SetTab(ManagerTab tab)
        {
            m_tabs.SelectedIndex = (int)tab;
        }
    }
}
