using System.Windows;

namespace InfinityStat
{
    public partial class App : Application
    {
    }
}
