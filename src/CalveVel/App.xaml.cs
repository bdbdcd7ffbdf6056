using System.Windows;

namespace CalveVel
{
    public partial class App : Application
    {
    }
}
