/*
 * Checks that both error loggers deliver a message. Neither call is awaited, so the tests poll
 * with TestApp.Until.
 */
using LantaNia.AppModel;
using LantaNia.Host;
using LantaNia.Server;

namespace LantaNia.Tests;

public class LogTests
{
    [Fact]
    public async Task HttpLogErrorReachesTheServersErrorLog()
    {
        // Reading Window starts the API server and the app on first use.
        _ = TestApp.Window;

        Gbl.HttpLogError("Test.HttpLogError:boom");

        await TestApp.Until(() => ApiServer.ErrorLog.Contains("Test.HttpLogError:boom"));
    }

    [Fact]
    public async Task FileLogErrorKeepsEachMessageWhole()
    {
        _ = TestApp.Window;
        string file = Path.Combine(Phone.AppDataDirectory, "LantaNiaLog.txt");

        Gbl.FileLogError("Test.FileLogError:a long first message");
        await TestApp.Until(() => File.Exists(file) && File.ReadAllText(file).Contains("a long first message"));
        Gbl.FileLogError("Test.Short");
        // The shorter second message must land after the first one, and the first must stay whole.
        await TestApp.Until(() => File.ReadAllText(file).EndsWith("Test.Short"));

        Assert.Contains("Test.FileLogError:a long first message", File.ReadAllText(file));
    }
}
