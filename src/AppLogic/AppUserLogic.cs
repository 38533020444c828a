/*
 * Keeps the current user record in Model and passes it to AppUserData for local reads and saves,
 * and for the server calls that save the user, read it, save the FCM token or reset the password.
 * Text results are an empty string or the data layer's reply on success and the error message on
 * failure, except ResetPwFromServer, which returns an empty string on failure; IsLogged turns any
 * error into false. SaveToServer gives new users a generated password before sending, and
 * ReadFromServer replaces Model with whatever the server returns.
 */
using System;
using System.Threading.Tasks;

using LantaNia.AppData;
using LantaNia.AppModel;

namespace LantaNia.AppLogic
{
    /// <summary>
    /// Logica del usuario
    /// </summary>
    public class AppUserLogic
    {
        public AppUserModel Model { get; set; } = new AppUserModel();


        public AppUserData Data { get; set; } = new AppUserData();

        public AppUserLogic()
        {
        }


        public async Task<bool> IsLogged()
        {
            try
            {
                // Any exception from the check counts as not logged in.
                return await this.Data.IsLogged();
            }
            catch (Exception)
            {

                return false;
            }
        }


        /// <summary>
        /// Guarda datos del usuario al servidor
        /// </summary>
        /// <returns></returns>
        public async Task<string> SaveToServer()
        {
            string Resp = "";
            try
            {
                // A new user (Id of 0 or less) is sent with a random password of its own.
                if (this.Model.Id <= 0)
                {
                    // 16 random bytes become a 32-character hex string; users with a positive Id
                    // keep their Password unchanged.
                    this.Model.Password = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16));
                }
                Resp = await Data.SaveToServer(this.Model);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppUserLogic.ReadFromServer:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

        public async Task<string> SaveFCMToken()
        {
            string Resp = "";
            try
            {
                Resp = await Data.SaveFCMToken();
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppUserLogic.ReadFromServer:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Lee registro de usuario del servidor
        /// </summary>
        /// <returns></returns>
        public async Task<string> ReadFromServer()
        {
            string Resp = string.Empty;
            try
            {
                // The server result replaces Model, which can then be null. When it is null or its
                // Id is not positive, the data layer's last JSON reply is returned as the error
                // text; a valid user yields an empty string.
                this.Model = await Data.ReadFromServer();
                if(this.Model != null)
                {
                    if(Model.Id <= 0)
                    {
                        Resp = this.Data.LastJsonResp;
                    }
                }
                else
                {
                    Resp = this.Data.LastJsonResp;
                }
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppUserLogic.ReadFromServer:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }




        /// <summary>
        /// Reset pas word.
        /// </summary>
        /// <returns></returns>
        public async Task<string> ResetPwFromServer()
        {
            string Resp = "";
            try
            {
                // On failure the error is logged and an empty string is returned.
                Resp = await Data.ResetPwFromServer();
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppUserLogic.ResetPwFromServer:" + e.Message);
            }
            return Resp;
        }

        /// <summary>
        /// Lee los datos de usuario.
        /// </summary>
        /// <returns></returns>
        public async Task<string> Read()
        {
            string Resp = "";
            try
            {
                // A failed read leaves Model as it was and returns the error message.
                this.Model = await Data.Read();
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppUserLogic.Read:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Guarda registro de usuario
        /// </summary>
        /// <returns></returns>
        public async Task<string> Save()
        {
            string Resp;
            try
            {
                Resp = await Data.Save(this.Model);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppUserLogic.Save:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }
    }

}
