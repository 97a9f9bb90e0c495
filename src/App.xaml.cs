using System.Windows;
using Talmevel.Recorder.Properties;

namespace Talmevel.Recorder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The running App.
        /// </summary>
        public static App Instance
        {
            get { return (App)Current; }
        }

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public LoginManager LoginManager { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Started elevated by SystemSettings.ElevateAndSave: saves the handed values and exits
            // with the result, showing no window.
            if (e.Args.Length > 0 && e.Args[0] == SystemSettings.SaveSwitch)
            {
                Shutdown(SystemSettings.Default.SaveHandedValues(e.Args) ? 0 : 1);
                return;
            }

            LoginManager = new LoginManager();
            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
