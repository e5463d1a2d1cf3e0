using System.Windows;

namespace DomainNameGenerator
{
    public partial class App : Application
    {
    }
}
