/*
 * Shell of the app; its constructor only loads its XAML.
 */
namespace LantaNia;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
