/*
 * Checks the started app: the Shell's four pages in their order, and the local SQLite tables that
 * startup creates.
 */
using LantaNia.AppData;
using LantaNia.Host;

namespace LantaNia.Tests;

public class StartTests
{
    [Fact]
    public async Task TheWindowOpensTheShellWithItsFourPagesAndTheTablesExist()
    {
        Shell shell = TestApp.Shell;
        var pages = shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items).Select(c => Phone.ShowPage(c).GetType()).ToList();
        Assert.Equal(new[] { typeof(TripsPage), typeof(MsgPage), typeof(AboutPage), typeof(TestPage) }, pages);

        var tables = await new SQLiteHelper().db.QueryScalarsAsync<string>("SELECT name FROM sqlite_master WHERE type='table'");
        // All six names must be among the tables, and other tables may also exist.
        Assert.Subset(tables.ToHashSet(), new HashSet<string> { "Fees", "FeesByCar", "FeesHolydays", "Messages", "Turns", "Users" });
    }
}
