using LantaNia.Host;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LantaNia.Tests;

/// <summary>
/// One phone and one started app for the whole test run, as Gbl and Application.Current are static.
/// </summary>
public static class TestApp
{
    static Window? window;

    public static Window Window
    {
        get
        {
            if (window == null)
            {
                Phone.Setup();
                window = Phone.Start();
            }
            return window;
        }
    }

    public static Shell Shell => (Shell)Window.Page!;

    public static async Task Until(Func<bool> condition, int seconds = 10)
    {
        for (int i = 0; i < seconds * 20 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }
}
