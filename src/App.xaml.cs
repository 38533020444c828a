/*
 * Starts the app by creating the SQLite tables before any window exists; a failure is logged
 * rather than stopping startup, and CreateWindow then hosts the shell.
 */
namespace LantaNia;
using LantaNia.AppData;

public partial class App : Application
{
    public App()
    {
        this.InitializeComponent();
        try
        {
            new SQLiteHelper().CreateTables();
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
        }
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new AppShell());
    }
}
