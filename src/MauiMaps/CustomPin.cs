/*
 * Defines a map pin that carries an ImageSource as a bindable property, which CustomMapHandler
 * loads to draw the marker's icon.
 */
using TexC = Microsoft.Maui.Graphics.Text;
using Colors = Microsoft.Maui.Graphics.Colors;
using Maui = Microsoft.Maui;
using VisualElement = Microsoft.Maui.Controls.VisualElement;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Microsoft.Maui.Devices;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;

using String = System.String;

namespace MauiMaps
{
    public class CustomPin : Microsoft.Maui.Controls.Maps.Pin
    {
        /// <summary>
        /// Registered under the name ImageSource with a null default. The ImageSource property
        /// below only wraps GetValue and SetValue on it.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty ImageSourceProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(ImageSource),
                typeof(Microsoft.Maui.Controls.ImageSource),
                typeof(CustomPin), default(Microsoft.Maui.Controls.ImageSource));

        public Microsoft.Maui.Controls.ImageSource ImageSource
        {
            get => (Microsoft.Maui.Controls.ImageSource)this.GetValue(CustomPin.ImageSourceProperty);
            set => this.SetValue(CustomPin.ImageSourceProperty, value);
        }
    }
}
