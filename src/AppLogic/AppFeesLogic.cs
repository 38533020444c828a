using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LantaNia.AppModel;
using LantaNia.AppData;
namespace LantaNia.AppLogic
{
    /// <summary>
    /// Logica para los parametros de aplicacion
    /// </summary>
    public class AppFeesLogic
    {
        public AppFeesModel Model { get; set; } = new AppFeesModel();
        public List<FeesByCarModel> ModelCars { get; set; } = new List<FeesByCarModel>();

        public List<AppFeesHolydayModel> Holydays { get; set; } = new List<AppFeesHolydayModel>();

        public AppFeesData Data { get; set; } = new AppFeesData();
        public AppFeesLogic()
        {
        }

        /// <summary>
        /// Lee parametros de aplicacion y modifica constante de decimales y formato.
        /// </summary>
        /// <returns></returns>
        public async Task<string> Read()
        {
            // Failures are logged and their message is returned; a read that succeeds returns an
            // empty string.
            string Resp = "";
            try
            {
                Model = await Data.Read();
                // The decimal format follows Gbl.FeeParams.Model, not the Model that was just read
                // into this instance.
                if (Gbl.FeeParams.Model.FmtCents == true)
                {
                    // Two-decimal mode. For example, 1234.5 is shown as "1,234.50".
                    Gbl.DecPre = 2;
                    Gbl.FmtPrice = "###,##0.#0";
                }
                else
                {
                    // No-cents mode. CalcPriceAsync also rounds the client prices up to a multiple
                    // of 100 when DecPre is 0 or less.
                    Gbl.DecPre = 0;
                    Gbl.FmtPrice = "###,##0";
                }
            }
            catch (Exception e)
            {

                Gbl.FileLogError("AppFeesLogic.Read:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Guarda los parametros de aplicacion.
        /// </summary>
        /// <returns></returns>
        public async Task<string> Save()
        {
            string Resp;
            try
            {
                Resp = await Data.Save(Model);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppFeesLogic.Save:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Lee lista de parametros precios por tipo de vehiculo
        /// </summary>
        /// <returns></returns>
        public async Task<string> ReadByCar()
        {
            string Resp = "";
            try
            {
                ModelCars = await Data.ReadByCar();
            }
            catch (Exception e)
            {
                Resp = e.Message;
                Gbl.FileLogError("AppFeesLogic.ReadByCar:" + e.Message);
            }
            return Resp;
        }

        /// <summary>
        /// Guarda una linea de precios por tipo de vehiculo.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<string> SaveByCar(FeesByCarModel obj)
        {
            string Resp;
            try
            {
                Resp = await Data.SaveByCar(obj);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppFeesLogic.SaveByCar:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Suprime linea de tipos de vehículos.
        /// </summary>
        /// <param name="pIn"></param>
        /// <returns></returns>
        public async Task<string> DeleteByCar(string pIn)
        {
            string Resp;
            try
            {
                Resp = await Data.DeleteByCar(pIn);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppFeesLogic.DeleteByCar:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Lee días de días festivos
        /// </summary>
        /// <returns></returns>
        public async Task<string> ReadHolydays(DateTime pDay)
        {
            string Resp = "";
            try
            {
                // The flag is cleared first, so a failed read or an empty holiday list leaves
                // today as a non-holiday.
                Model.HoliDayToday = false;
                Holydays = await Data.ReadHolydays();
                foreach (AppFeesHolydayModel i in Holydays)
                {
                    // Dates are compared as short-date strings, so the time of day is ignored. A
                    // Holiday value that cannot be parsed throws and ends the scan.
                    var d = DateTime.Parse(i.Holiday).ToShortDateString();
                    var d1 = pDay.ToShortDateString();
                    if (d == d1)
                    {
                        Model.HoliDayToday = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
                Gbl.FileLogError("AppFeesLogic.ReadHolydays:" + e.Message);
            }
            return Resp;
        }

        /// <summary>
        /// Guarda linea de días festivos
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<string> SaveHolyday(AppFeesHolydayModel obj)
        {
            string Resp;
            try
            {
                Resp = await Data.SaveHolyday(obj);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppFeesLogic.SaveHolyday:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Elimina días festivos en lista, lista viene separada por coma
        /// </summary>
        /// <param name="pIn"></param>
        /// <returns></returns>
        public async Task<string> DeleteHolyday(string pIn)
        {
            string Resp;
            try
            {
                Resp = await Data.DeleteHolyday(pIn);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppFeesLogic.DeleteHolyday:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Obtiene la versión de datos en el servidor.
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetSvrVer()
        {
            // Returns 0 when the server version cannot be obtained.
            int Ver = 0;
            try
            {
                Ver = await Data.GetSvrVer();
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppFeesLogic.GetSvrVer:" + e.Message);
            }
            return Ver;
        }


        /// <summary>
        /// Verifica si hay cambios en el servidor, si es así actualiza datos localmente.
        /// Retorna un texto que indica que está actulizado sino envia lo actualizado y la
        /// descripción.
        /// </summary>
        /// <returns></returns>
        public async Task<string> CheckSvrVer()
        {
            string Resp = "Is up to date.";
            try
            {
                int Ver = await Data.GetSvrVer();

                this.Model = await Data.Read();
                // Any difference between the local and server versions, higher or lower, triggers
                // a full reload.
                if (this.Model.Version != Ver)
                {
                    this.Model = await Data.GetSvrFeesGrl() ?? new AppFeesModel();
                    // A null response or version 0 is not stored. In that case this.Model keeps
                    // the server response, or an empty model for a null one.
                    if (this.Model != null && this.Model.Version > 0)
                    {
                        // The list starts with "0" so it is never empty. Each saved vehicle type
                        // is appended, giving for example "0,3,5".
                        string inSql = "0";
                        string s = await Data.Save(this.Model);
                        // A non-numeric save result is treated as error text. It is only printed
                        // and the sync continues.
                        if (!Microsoft.VisualBasic.Information.IsNumeric(s))
                        {
                            Console.WriteLine(s);
                        }

                        ModelCars = await Data.GetSvrFeesByCar();
                        foreach (FeesByCarModel i in ModelCars)
                        {
                            s = await Data.SaveByCar(i);
                            inSql += "," + i.VehicleType;
                            if (!Microsoft.VisualBasic.Information.IsNumeric(s))
                            {
                                Console.WriteLine(s);
                            }
                        }
                        // This runs only after every vehicle line has been saved, and it receives
                        // the full list of saved types.
                        await Data.DeleteByCar(inSql);

                        // The list starts with an empty quoted value so it stays well formed with
                        // no holidays. Quotes inside a date are doubled, as in SQL string
                        // literals.
                        inSql = "''";
                        Holydays = await Data.GetSvrFeesHolydays();
                        foreach (AppFeesHolydayModel i in Holydays)
                        {
                            s = await Data.SaveHolyday(i);
                            inSql = inSql + ",'" + (i.Holiday ?? string.Empty).Replace("'", "''") + "'" ;
                            if (!Microsoft.VisualBasic.Information.IsNumeric(s))
                            {
                                Console.WriteLine(s);
                            }
                        }
                        await Data.DeleteHolyday(inSql);
                        Resp = "Has been updated.";
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged through HttpLogError rather than the file log used elsewhere
                // in this class.
                Gbl.HttpLogError("AppFeesLogic.CheckSvrVer:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

    }
}
