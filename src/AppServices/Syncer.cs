/*
 * Polls the server for the status of the current trip in the background and raises GotSync after
 * each successful reply. Start waits one second, sets the run flag and starts a thread running
 * BucleSync; Stop clears the flag and the thread reference, which ends the loop at its next check.
 * BucleSync calls SyncStatus every ten seconds. SyncStatus posts the token and Gbl.Trip.Model.id
 * to Trip/GetStatus and, when the reply reports success, maps its data into TripStatusEventArgs.
 */
using System.Net.Http;
using LantaNia.AppLibs;
using LantaNia.AppModel;


namespace LantaNia.AppServices
{
    public static class Syncer
    {
        private static Thread? ThrSync { get; set; }
        private static bool SwRun { get; set; }

        /// <summary>
        /// Returns true whenever a thread reference is held. Start sets that reference and Stop
        /// clears it; the loop ending on its own leaves it set.
        /// </summary>
        public static bool IsRunning
        {
            get
            {
                if (ThrSync != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The event is raised with the current DateTime as the sender, not Syncer. Handlers run on
        /// the polling thread or on a pool thread, not necessarily on the UI thread.
        /// </summary>
        public static event EventHandler? GotSync;
        private static void OnGotSync(EventArgs e)
        {
            GotSync?.Invoke(DateTime.Now, e);
        }

        public static async void Start()
        {
            try
            {
                // IsRunning stays false during this delay. SwRun is set only after it, so a Stop
                // issued during the delay doesn't keep the loop from starting.
                await Task.Delay(1000);

                SwRun = true;
                ThrSync = null;
                // Replacing ThrSync means any earlier loop sees a different thread at its next
                // check and exits.
                ThrSync = new Thread(new ThreadStart(BucleSync));
                ThrSync.Start();

                Console.WriteLine($"SockClient BucleMain started...");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Syncer.Start:" + ex.Message);
            }
        }

        public static async void Stop()
        {
            try
            {
                // Clearing ThrSync also fails the identity check in the loop, so the loop stops
                // after its current delay. A request that is already running is not interrupted.
                await Task.Run(() =>
                {
                    SwRun = false;
                    ThrSync = null;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine("Syncer.Stop:" + ex.Message);
            }
        }

        /// <summary>
        /// Because this method is async void, the new thread returns at the first await, and the
        /// loop then continues on pool threads.
        /// </summary>
        private static async void BucleSync()
        {
            // A loop that a later Start has replaced leaves, so only one loop runs.
            Thread? thrSync = ThrSync;
            try
            {
                while (SwRun && thrSync == ThrSync)
                {
                    await SyncStatus();
                    await Task.Delay(10000);
                }

                Console.WriteLine($"BucleSync init...");

            }
            catch (Exception ex)
            {
                Console.WriteLine("Syncer.BucleSync:" + ex.Message);
            }
            finally
            {
                // The loop ends only when one of these checks fails, so both can still hold here
                // only after an exception. In that case the method polls once more, waits five
                // seconds and calls BucleSync again, which captures ThrSync afresh.
                if (SwRun && thrSync == ThrSync)
                {
                    await SyncStatus();
                    await Task.Delay(5000);
                    BucleSync();
                }
            }
        }

        /// <summary>
        /// The trip id is sent even when no trip is loaded, in which case it is 0. Any failure or
        /// unsuccessful reply is swallowed, and no event is raised.
        /// </summary>
        private static async Task SyncStatus()
        {
            try
            {
                string curToken = await Gbl.GetCurToken();
                Dictionary<string, string> content = new Dictionary<string, string>
                {
                    { "Token", curToken },
                    { "TripId", $"{Gbl.Trip.Model.id}" },
                };
                HttpContent httpContent = new FormUrlEncodedContent(content);

                string jsRet = await HttpHelper.HttpPostRequest("Trip/GetStatus", httpContent);
                if (JsonHelper.IsSuccessTrue(jsRet))
                {
                    TripStatusEventArgs myTripStatus = (TripStatusEventArgs)JsonHelper.GetObjectByPath(new TripStatusEventArgs(), jsRet, "data");
                    OnGotSync(myTripStatus);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Syncer.BucleSync:" + ex.Message);
            }

        }

    }
}
