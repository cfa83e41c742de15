using System.Windows;

namespace SealCreatePassword {

    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application {

        public App() {
        }
    }
}
