using CommunityToolkit.Maui;
#if ANDROID
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using MauiMaps;
#endif

namespace LantaNia;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit();
#if ANDROID
        builder.UseMauiMaps();
        builder.ConfigureMauiHandlers(handlers => handlers.AddHandler<Microsoft.Maui.Controls.Maps.Map, CustomMapHandler>());
        MapHandler.Mapper.ModifyMapping(nameof(IMap.Pins), (handler, map, action) => CustomMapHandler.CustomMapPins(handler, map));
        builder.Services.AddSingleton<INotificationManagerService, NotificationManagerService>();
#endif

        return builder.Build();
    }
}
