/*
 * Extends the Android map handler so pins can show their own image. CustomMapPins rebuilds every
 * marker from map.Pins. AddPins builds each pin's MarkerOptions through its pin handler, and
 * AddMarker places the marker, stores its id on the pin and tracks it. A CustomPin's marker is
 * only added once its image load finishes.
 */
using System.Collections.Generic;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Microsoft.Maui;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Platform;

namespace MauiMaps
{
    public class CustomMapHandler : MapHandler
    {
        /// <summary>
        /// Markers this handler has placed. It is null before the first build, and each rebuild
        /// creates a new list, which the image callbacks compare against.
        /// </summary>
        List<Marker> _markers;
        public static void CustomMapPins(IMapHandler handler, IMap map)
        {
            if (handler is not CustomMapHandler customMapHandler)
            {
                return;
            }

            if (customMapHandler._markers == null)
            {
                customMapHandler.AddPins(map.Pins);
            }
            else
            {
                foreach (var pin in customMapHandler._markers)
                {
                    pin.Remove();
                }

                // Clearing the field makes AddPins allocate a fresh list, so image loads still
                // bound to the old list add nothing when they finish.
                customMapHandler._markers = null;
                customMapHandler.AddPins(map.Pins);
            }
        }

        void AddPins(IEnumerable<IMapPin> mapPins)
        {
            // Without the platform map or context no markers are added and _markers keeps its
            // current value.
            if (Map is null || MauiContext is null)
            {
                return;
            }

            if (_markers == null)
            {
                _markers = new List<Marker>();
            }

            foreach (var mapPin in mapPins)
            {
                if (mapPin.ToHandler(MauiContext) is IMapPinHandler pinHandler)
                {
                    var markerOption = pinHandler.PlatformView;

                    if (mapPin is CustomPin customPin)
                    {
                        var imageSource = customPin.ImageSource;
                        var markers = _markers;

                        imageSource.LoadImage(MauiContext, (result) =>
                        {
                            // If the load fails or does not yield a bitmap, the marker is still
                            // added with its default icon.
                            if (result?.Value is Android.Graphics.Drawables.BitmapDrawable bitmapDrawable)
                            {
                                markerOption.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmapDrawable.Bitmap));
                            }

                            // A load that ends after the pins were rebuilt adds nothing; the
                            // rebuild adds this pin again.
                            if (markers == _markers)
                            {
                                AddMarker(Map, mapPin, markers, markerOption);
                            }
                        });
                    }
                    else
                    {
                        AddMarker(Map, mapPin, _markers, markerOption);
                    }
                }
            }
        }

        void AddMarker(GoogleMap map, IMapPin pin, List<Marker> markers, MarkerOptions markerOption)
        {
            var marker = map.AddMarker(markerOption);
            pin.MarkerId = marker.Id;
            markers.Add(marker);
        }
    }
}
