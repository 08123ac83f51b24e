using System.Windows;

namespace WordUpdater
{
    public partial class App : Application
    {
    }
}
