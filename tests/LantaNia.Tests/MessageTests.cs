/*
 * Saves messages through AppMessageLogic and reads them back one by one and as a list ordered by
 * id.
 */
using LantaNia.AppLogic;
using LantaNia.AppModel;

namespace LantaNia.Tests;

public class MessageTests
{
    [Fact]
    public async Task MessagesAreSavedAndReadByIdAndInIdOrder()
    {
        _ = TestApp.Window;
        AppMessageLogic msg = new AppMessageLogic();
        // The ids are saved out of order so the list read shows the sort. Filtering on ids above
        // 500 keeps other tests' messages out of the check.
        foreach (long id in new long[] { 502, 501 })
        {
            msg.Props = new AppMessageModel { id = id, Message = "MENSAJE " + id };
            Assert.Equal("1", await msg.Save());
        }

        Assert.Equal("MENSAJE 501", (await msg.Read(501)).Message);
        var all = (await msg.Read()).Where(m => m.id > 500).Select(m => m.id);
        Assert.Equal(new long[] { 501, 502 }, all);
        // A missing id gives an empty message with id 0, not null.
        Assert.Equal(("", 0L), ((await msg.Read(999)).Message, (await msg.Read(999)).id));
    }
}
