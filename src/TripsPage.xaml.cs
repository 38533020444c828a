/*
 * Shows trips fetched over HTTP as display rows with emoji-prefixed text. LoadList fills the
 * shared Gbl.Trip.ModelList, rebuilds the view model's Trips collection from it and rebinds the
 * list control. The constructor, the view model's OnDidAction event and the refresh button all run
 * LoadList. Because LoadList is async void, none of its callers wait for it, and its errors are
 * logged through Gbl.HttpLogError rather than rethrown.
 */
using System;
using System.Collections.Generic;
using LantaNia.AppViews;
using LantaNia.AppModel;
using Plugin.Maui.Audio;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui;

namespace LantaNia
{
    public partial class TripsPage : ContentPage
    {
        /// <summary>
        /// Holds the Trips collection that LoadList rebuilds and binds to listTrips.
        /// </summary>
        TripsListViewModel List = new TripsListViewModel();
        public TripsPage()
        {
            InitializeComponent();

            try
            {
                // The handler is attached before the first load, so any action the view model
                // raises reloads the whole list.
                List.OnDidAction += OnDidActionList;
                // The constructor returns before any trips arrive, because this call is not
                // awaited.
                LoadList();
            }

            catch (Exception ex)
            {
                Gbl.HttpLogError("TripsPage.TripsPage:" + ex.Message);
            }
        }

        private async void OnDidActionList(object? sender, EventArgs e)
        {
            try
            {
                LoadList();
                await Task.Run(() => true);
            }
            catch (Exception ex)
            {
                Gbl.HttpLogError("ServicePage.OnAppearing:" + ex.Message);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private async void ActionBtnRefresh(object sender, EventArgs args)
        {

            try
            {
                IAudioManager audioManager = AudioManager.Current;
                // If the sound file cannot be opened, the exception is logged and the reload below
                // is skipped.
                var audioStream = await FileSystem.OpenAppPackageFileAsync("click_double.wav");
                var player = audioManager.CreatePlayer(audioStream);
                player.Play();
                LoadList();
                await Task.Run(() => true);
            }
            catch (Exception ex)
            {
                Gbl.HttpLogError("ServicePage.ActionBntLeft:" + ex.Message);
            }
        }

        private async void LoadList()
        {
            var loadingPopup = new SpinnerPopup(string.Empty); // Create a popup with no message.
            // The popup is closed in finally, so it goes away on failure as well.
            try
            {
                
                
                this.ShowPopup(loadingPopup, new PopupOptions { Shape = null }); // Show the popup.


                // This fills Gbl.Trip.ModelList, which the loop below reads once the request
                // completes.
                await Gbl.Trip.HttpGetTripsList();

                // Cleared after the await, so a load that overlaps another one replaces its rows.
                List.Trips.Clear();

                // An empty result still adds one placeholder row, so the list shows a no-services
                // status instead of nothing.
                if (Gbl.Trip.ModelList.Count > 0)
                {
                    foreach (AppTripModelApi trip in Gbl.Trip.ModelList)
                    {
                        TripListViewItem item = new TripListViewItem();
                        item.Id = trip.id;
                        // For a 5 March 14:30 booking this gives "📅05-Mar 14:30", and the month
                        // abbreviation follows the current culture.
                        item.BookingDateTime = "📅" + trip.BookingDateTime.ToString("dd-MMM HH:mm");
                        item.AddressToPickup = "🏠" + trip.AddressToPickup;
                        item.AddressToDropOff = "📍" + trip.AddressToDropOff;
                        item.PriceTotal = "💲" + trip.PriceTotal.ToString(Gbl.FmtPrice);
                        // Bookings are labelled RESERVA and all other trips INMEDIATO.
                        if(trip.IsBooking)
                            item.Status = "🕖RESERVA";
                        else
                            item.Status = "🕖INMEDIATO";

                        if (string.IsNullOrEmpty(trip.ContactName))
                        {
                            item.ContactName = trip.ClientName;
                        }
                        else
                        {
                            item.ContactName = trip.ContactName;
                        }
                        item.ContactName = "👤" + item.ContactName + " 🚥" + trip.Status;
                        // Every row carries the dispatch-button flag taken from whether the
                        // current user is a partner.
                        item.SwBtnDispatch = Gbl.User.Model.IsPartner;
                        List.Trips.Add(item);

                    }
                }
                else
                {
                    TripListViewItem item = new TripListViewItem();
                    item.Status = "SIN SERVICIOS";
                    item.SwBtnDispatch = Gbl.User.Model.IsPartner;
                    List.Trips.Add(item);

                }

                // The rebinding is posted to the main thread, so the UI properties are set there
                // whichever thread resumed after the await.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // ItemsSource is reassigned to the same Trips collection on every load,
                        // which refreshes the displayed rows.
                        listTrips.BindingContext = List;
                        listTrips.ItemsSource = List.Trips;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("SelectCarTypePopup.BeginInvokeOnMainThread:" + ex.Message);
                    }
                });



           }
           catch (Exception ex)
           {
                Gbl.HttpLogError("TripsPage.LoadList:" + ex.Message);
           }
            finally
            {
                // Close the popup when done.
                loadingPopup.ClosePopup();
            }
        }
        private async void OnItemSelected(object? sender, SelectedItemChangedEventArgs args)
        {
            try
            {
                

                await Task.Run(() => true);
            }
            catch (Exception ex)
            {
                Gbl.HttpLogError("TripsPage.OnItemSelected:" + ex.Message);
            }
        }
    }
}
