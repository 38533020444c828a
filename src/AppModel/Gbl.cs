/*
 * Holds global state and helpers shared across the app: the fee, trip and user logic objects,
 * number formats, trip status groups, a string cipher, and a token builder that relies on that
 * cipher. It also provides error logging to the API or to a local file, and small helpers for
 * validation, rounding, addresses, images, toasts and packaged files. GetCurToken rereads the
 * current user and then encrypts email, password and day of year with EncryptString, and
 * HttpLogError and Syncer post the resulting token. Most helpers catch every exception, write it
 * to the console and return a fallback value instead of throwing.
 */
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Maui.Graphics.Platform;
using System.Net.Mail;
using Microsoft.VisualBasic;
using FileSystem = Microsoft.Maui.Storage.FileSystem;
using LantaNia.AppServices;

namespace LantaNia.AppModel
{



    public static class Gbl
    {
        public static string LogTag = "com.syrobex.LantaNiaRider";
        /// <summary>
        /// The UTF-8 bytes of this text become the AES key. Its byte length must therefore be a
        /// valid AES key size of 16, 24 or 32 bytes, or setting the key throws.
        /// </summary>
        public static string CryptoKey = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
        public static AppLogic.AppFeesLogic FeeParams { get; set; } = new AppLogic.AppFeesLogic();

        public static AppLogic.AppTripLogic Trip { get; set; } = new AppLogic.AppTripLogic();
        public static AppLogic.AppUserLogic User { get; set; } = new AppLogic.AppUserLogic();

        public static int DecPre { get; set; } = 2;
        /// <summary>
        /// These are custom numeric format strings. FmtPrice differs from FmtKmMin by adding a
        /// group separator.
        /// </summary>
        public static string FmtKmMin { get; set; } = "##0.#0";
        public static string FmtPrice { get; set; } = "###,##0.#0";

        /// <summary>
        /// Each property holds comma-separated status codes for one phase of a trip. PENDING
        /// appears in both StatusFinding and StatusCancel.
        /// </summary>
        public static string StatusFinding { get; set; } = "PENDING,DISPATCHED,ONACCEPT,REJECTED,AUTOREJECTED";
        public static string StatusCancel { get; set; } = "EDITING,PENDING,BOOKED,ONPICKUP";
        public static string StatusFinish { get; set; } = "ONSTOP,ONROAD,ONROUTE,ONDONE,FINISH";

        public static int CurZoneTurns { get; set; } = 0;

        /// <summary>
        /// Encrypts with AES using the platform default mode and padding, a fixed key and an IV of
        /// 16 zero bytes, so a given input always gives the same Base64 output. This method has no
        /// catch block, so a bad key length or a null input propagates to the caller.
        /// </summary>
        public static string EncryptString(string plainInput)
        {
            byte[] iv = new byte[16];
            byte[]? encrypted;

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(CryptoKey);
                aes.IV = iv;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(plainInput);
                        }

                        // The bytes are read only after the StreamWriter has been disposed.
                        // Disposing it also disposes the CryptoStream, which writes the final
                        // padded block; reading the stream earlier would lose that block.
                        encrypted = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Reverses EncryptString with the same key and zero IV. On any failure, such as invalid
        /// Base64 or bad padding, it writes the error to the console and returns the input
        /// unchanged.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            try
            {
                byte[] iv = new byte[16];
                byte[] buffer = Convert.FromBase64String(cipherText);

                using (Aes aes = Aes.Create())
                {
                    aes.Key = Encoding.UTF8.GetBytes(CryptoKey);
                    aes.IV = iv;
                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (MemoryStream memoryStream = new MemoryStream(buffer))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader(cryptoStream))
                            {
                                return streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return cipherText;
            }

        }

        /// <summary>
        /// When a user is loaded (Id above 0), the method rereads that user first and then encrypts
        /// the text "email;password;day-of-year". The day of year runs from 1 to 366 in local time,
        /// so the token changes at local midnight. On failure it returns the exception message in
        /// place of a token.
        /// </summary>
        public static async Task<string> GetCurToken()
        {
            try
            {
                if (Gbl.User.Model.Id > 0)
                    await Gbl.User.Read();
                return Gbl.EncryptString($"{Gbl.User.Model.Email};{Gbl.User.Model.Password};{DateTime.Now.DayOfYear}");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static INotificationManagerService? notificationManager { get; set; } = null;

        /// <summary>
        /// Because the method is async void, callers can't await it or see when it finishes. It
        /// posts the token and the message as form fields to Client/LogError and ignores the reply,
        /// and any exception is written to the console.
        /// </summary>
        public static async void HttpLogError(string Msg)
        {
            try
            {
                string curToken = await Gbl.GetCurToken();
                Dictionary<string, string> content = new Dictionary<string, string>
                {
                    { "Token", curToken },
                    { "Message", Msg },
                };
                HttpContent httpContent = new FormUrlEncodedContent(content);
                string jsRet = await HttpHelper.HttpPostRequest("Client/LogError", httpContent);
                await Task.Run(() => { return true; });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Appends the message to a log file in the app data directory, creating the file if it is
        /// missing, and echoes the message to the console. No separator is added, so consecutive
        /// messages run together unless each one ends with its own newline.
        /// </summary>
        public static async void FileLogError(string Msg)
        {
            try
            {
                string file = Path.Combine(FileSystem.Current.AppDataDirectory, "LantaNiaLog.txt");
                using FileStream outputStream = new FileStream(file, FileMode.Append);
                using StreamWriter streamWriter = new StreamWriter(outputStream);
                await streamWriter.WriteAsync(Msg);
                Console.WriteLine(Msg);

                await Task.Run(() => { return true; });

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static bool IsValidEmail(string email)
        {
            bool ret = false;
            try
            {
                email = email.Trim();
                MailAddress address = new MailAddress(email);
                if (address.Address == email)
                    ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when connectivity reports full Internet access. Limited, local or
        /// unknown access all count as false.
        /// </summary>
        public static bool IsInternetOn()
        {
            bool ret = false;
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                    ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Gbl.IsInternetOn:" + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Tests the text of the object with the Visual Basic IsNumeric check. A null argument
        /// throws at ToString, and the catch returns false.
        /// </summary>
        public static bool IsNumber(Object p)
        {
            try
            {
                bool ret = false;
                if (Information.IsNumeric(p.ToString()))
                    ret = true;
                return ret;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rounds up to a whole number and then up to the next multiple of ceiling. For example,
        /// 23.2 with ceiling 5 becomes 24, then 24/5 = 4.8 rounds up to 5, and 5 × 5 gives 25. A
        /// ceiling of 0, or a result beyond the int range, throws inside the try block, and the
        /// method returns 0.
        /// </summary>
        public static decimal RoundCeiling(decimal number, int ceiling)
        {
            decimal ret=0.00M;
            try
            {
                number = Math.Ceiling(number);
                ret = (int)(Math.Ceiling(number / ceiling) * ceiling);
            }
            catch(Exception ex)
            {
                Console.WriteLine("Gbl.RoundCeiling:" + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// The replacements run in order, are case-sensitive and match anywhere in the text,
        /// including inside longer words. For example, "CALLE 10 CARRERA 5" becomes "CL. 10 KRA.
        /// 5". A null input throws at Replace, and the method returns null.
        /// </summary>
        public static string FixAddressShort(string pAdd)
        {
            string ret = pAdd;
            try
            {
                ret = ret
                    .Replace("CARRERA","KRA.")
                    .Replace("CALLE", "CL.")
                    .Replace("AVENIDA", "AV.")
                    .Replace("DIAGONAL", "DIAG.")
                    .Replace("TRANSVERSAL", "TRANS.")
                    ;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Uses the MAUI Downsize call, which scales the image so its larger side fits within wh
        /// pixels and keeps the aspect ratio. On failure it writes the error to the console and
        /// returns null.
        /// </summary>
        public static async Task<System.IO.Stream> ResizeImage(Stream imageStream, int wh)
        {
            System.IO.Stream ret = null;
            try
            {
                await Task.Run(() => { return true; });

                var image = PlatformImage.FromStream(imageStream);
                var resizedImage = image.Downsize(wh);
                var resizedStream = resizedImage.AsStream();
                return resizedStream;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Queues a short toast with 18-point text on the main thread and returns without waiting
        /// for it to appear. Errors raised inside the queued work are caught there.
        /// </summary>
        public static async void ToastShow(string message) {
            try
            {
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            var cts = new CancellationTokenSource();
                            double textSize = 18;
                            var toast = CommunityToolkit.Maui.Alerts.Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, textSize);
                            toast.Show(cts.Token);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("GotTripsData.BeginInvokeOnMainThread:" + ex.Message);

                        }
                    }
                );

            await Task.Run(() => { return true; });
            }
            catch (Exception ex)
            {
                Console.WriteLine("SocketTcp.ToastShow:" + ex.Message);

            }

        }


        /// <summary>
        /// Reads a file bundled in the app package. On failure it returns the exception message in
        /// place of the file content.
        /// </summary>
        public static async Task<string> ReadTextFile(string fileName)
        {
            try
            {
                using Stream stream = await FileSystem.OpenAppPackageFileAsync(fileName);
                using StreamReader reader = new StreamReader(stream);
                return await reader.ReadToEndAsync();
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }

    }
}
