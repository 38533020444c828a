/*
 * Builds and prices one trip held in Model, using the vehicle rates in ModelCar and the user and
 * fee parameters kept in Gbl, then stores it locally or exchanges it with the server through
 * AppTripData. A usual order is Clear, SetCarFee, CalcPriceAsync (which runs SetBasicData and the
 * holiday check itself), SetFmtVals for display, then HttpAskTrip. Read and Save convert between
 * the API model and the stored AppTripModel by copying properties. Each async method catches its
 * own exceptions and either returns the message or only logs it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LantaNia.AppModel;
using LantaNia.AppData;
using LantaNia.AppLibs;

namespace LantaNia.AppLogic
{
    public class AppTripLogic
    {
        /// <summary>
        /// Distancia para mostrar en pantalla, depend la escogencia de la variable formato.
        /// </summary>
        public decimal GuestDistance { get; set; }

        /// <summary>
        /// Variable valor de distancia del viaje, si es por milla la convierte.
        /// </summary>
        public decimal FactDistance { get; set; }

        public AppTripModelApi Model { get; set; } = new AppTripModelApi();

        public List<AppTripModelApi> ModelList { get; set; } = new List<AppTripModelApi>();

        /// <summary>
        /// CalcPriceAsync multiplies the guest kilometres and minutes by these rates, so SetCarFee
        /// must run before pricing.
        /// </summary>
        public FeesByCarModel ModelCar { get; set; } = new FeesByCarModel();

        /// <summary>
        /// Starts as "Mi"; SetFmtVals switches it to "Km" when the fee parameters ask for
        /// kilometres.
        /// </summary>
        public string MileKm { get; set; } = "Mi";

        private AppTripData Data = new AppTripData();

        public AppTripLogic()
        {
            Clear();
        }


        /// <summary>
        /// Limpia viaje.
        /// </summary>
        public void Clear()
        {
            // Only the trip and the vehicle rates are reset; ModelList, MileKm and the display
            // distances keep their values.
            Model = new AppTripModelApi();
            ModelCar = new FeesByCarModel();
        }

        /// <summary>
        /// Carga valores base del vehiculo
        /// </summary>
        /// <param name="pMin"></param>
        /// <param name="pKm"></param>
        public void SetCarFee(decimal pMin, decimal pKm)
        {
            // Math.Round uses round-half-to-even here, so 1.225 becomes 1.22 and 1.235 becomes
            // 1.24.
            ModelCar.PriceMin = Math.Round(pMin, 2);
            ModelCar.PriceKm = Math.Round(pKm, 2);
        }

        /// <summary>
        /// Read a Trip
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<string> Read(string id)
        {
            string Resp = "";
            try
            {
                // The stored trip is fetched and its properties copied onto the existing Model; if
                // the fetch throws, Model is left as it was and the message is returned.
                AppTripModel obj = await Data.Read(id);
                AppMod.CopyObjectProperties(obj, this.Model);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppTripLogic.Read:" + e.Message);
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Save Trip.
        /// </summary>
        /// <returns></returns>
        public async Task<string> Save()
        {
            string Resp;
            try
            {
                // The API model is copied into a fresh storage model, then GPSBegin and GPSEnd are
                // set to the text form of the trip's values.
                AppTripModel obj = new AppTripModel();
                AppMod.CopyObjectProperties(this.Model, obj);
                obj.GPSBegin = Model.GPSBegin.ToString();
                obj.GPSEnd = Model.GPSEnd.ToString();
                Resp = await Data.Save(obj);
            }
            catch (Exception e)
            {
                Resp = e.Message;
                Gbl.FileLogError("AppTripLogic.Save:" + e.Message);
            }
            return Resp;
        }

        /// <summary>
        /// Set basic import data, params and user.
        /// </summary>
        /// <returns></returns>
        public async Task SetBasicData()
        {
            try
            {
                // Gbl.User and Gbl.FeeParams must both be loaded first; a missing one throws and
                // the error is only logged. The dispatch price is reset to 0 each time.
                Model.ClientId = Gbl.User.Model.Id;
                Model.ClientName = Gbl.User.Model.Name;
                Model.ClientIsPartner_ = Gbl.User.Model.IsPartner;
                Model.OfficeId = Gbl.FeeParams.Model.OfficeId;
                Model.FeeBankX100 = Gbl.FeeParams.Model.FeeBankX100;
                Model.FeeCompanyFactor = Gbl.FeeParams.Model.FeeCompanyFactor;
                Model.FeeCompanyX100 = Gbl.FeeParams.Model.FeeCompanyX100;
                Model.FeeDiscountX100 = Gbl.FeeParams.Model.FeeDiscountX100;
                Model.FeeDispatchPrice = 0;
                Model.FeeServiceFQ = Gbl.FeeParams.Model.FeeServiceFQ;
                Model.FeeKmPrice = Gbl.FeeParams.Model.FeeAppServPriceKm;
                Model.FeeMinPrice = Gbl.FeeParams.Model.FeeAppServPriceMin;

                // Immediate trips take the current time, which CalcPriceAsync then uses for the
                // holiday and surcharge checks; bookings keep their chosen time.
                if (Model.IsBooking == false)
                {
                    Model.BookingDateTime = DateTime.Now;
                }
                await Task.Run(() => { return true; });
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppTripLogic.Save:" + e.Message);
            }

        }



        /// <summary>
        /// Calcula precio de un taximetro.
        /// </summary>
        /// <returns></returns>
        public async Task CalcPriceAsync()
        {
            try
            {
                // Basic data comes first so BookingDateTime is set before the holiday lookup,
                // which resets and sets Gbl.FeeParams.Model.HoliDayToday for that date; its
                // returned error text is ignored.
                await SetBasicData();

                //Read Holydays from Fees
                await Gbl.FeeParams.ReadHolydays(Model.BookingDateTime);

                // Guest distance and minutes are rounded in place before any price is built from
                // them.
                Model.GuestKm = Math.Round(Model.GuestKm, 2);               
                Model.GuestMin = Math.Round(Model.GuestMin, 2);

                //Calc PriceSurchage
                bool IsSurch = Gbl.FeeParams.Model.HoliDayToday;
                // On a holiday the surcharge applies all day. Otherwise it applies when the
                // booking time is at or after FeeSurchargeBegin or at or before FeeSurchargeEnd,
                // which fits a window across midnight: with 21:00 and 05:00, 23:30 and 04:00 are
                // surcharged and 12:00 is not.
                if (!IsSurch)
                {
                    // Only the time of day is compared. Both limits are parsed from text, and a
                    // bad value throws, which stops the whole calculation and logs it.
                    TimeOnly t = new TimeOnly(Model.BookingDateTime.Hour, Model.BookingDateTime.Minute, Model.BookingDateTime.Second);
                    TimeOnly t1 = TimeOnly.Parse(Gbl.FeeParams.Model.FeeSurchargeBegin);
                    TimeOnly t2 = TimeOnly.Parse(Gbl.FeeParams.Model.FeeSurchargeEnd);
                    if (t >= t1 || t <= t2)
                    {
                        IsSurch = true;
                    }
                }
                // The surcharge is the flat FeePriceSurcharge amount, not a rate.
                Model.PriceSurcharge = IsSurch == true ? Gbl.FeeParams.Model.FeePriceSurcharge : 0;

                //Calc Others
                decimal sumComission = 0, sumFreeUser = 0;
                // Only extra fees marked IsInSource are split: FeeOthersX100 times the price goes
                // to company commission and the rest to the driver, so price 5 with 0.2 gives 1
                // and 4.
                foreach (AppTripPriceOtherModel i in Model.FeeOthers_)
                {
                    if (i.IsInSource == true)
                    {
                        decimal o = i.FeePrice * Model.FeeOthersX100;
                        sumComission += o;
                        sumFreeUser += i.FeePrice - o;
                    }
                }

                //Calc Prices
                Model.GuestPriceKm = Model.GuestKm * ModelCar.PriceKm;
                // Example: 10 km at 1.20 and 15 min at 0.40 give 12 and 6; with factor 1 the
                // driver price is 18, and a base price of 20 raises it to 20 because 18 does not
                // exceed it.
                Model.GuestPriceTime = Model.GuestMin * ModelCar.PriceMin;
                Model.GuestPriceDriver = (Model.GuestPriceKm + Model.GuestPriceTime) * Gbl.FeeParams.Model.FeeCompanyFactor;
                if (Model.GuestPriceDriver <= Gbl.FeeParams.Model.FeeAppServPriceBase)
                {
                    Model.GuestPriceDriver = Gbl.FeeParams.Model.FeeAppServPriceBase;
                }
                // Driver net adds surcharge, tip, bonus and the driver share of extra fees; it
                // does not feed the client price.
                Model.GuestPriceDrivNet = Model.GuestPriceDriver + Model.PriceSurcharge
                                            + Model.PriceDrivTip + Model.PriceDrivBonus + sumFreeUser;
                // Continuing: company 20 × 0.1 = 2, tax 2 × 0.19 = 0.38 on the company share only,
                // service 20 + 2 + 0.38 = 22.38, which is the client price before discount.
                Model.GuestPriceCompany = Model.GuestPriceDriver * Gbl.FeeParams.Model.FeeCompanyX100;
                Model.GuestPriceTax = Model.GuestPriceCompany * Gbl.FeeParams.Model.FeeServiceTax;
                Model.GuestPriceService = Model.GuestPriceDriver + Model.GuestPriceCompany + Model.GuestPriceTax;
                Model.GuestPriceClient = Model.GuestPriceService;
                Model.GuestPriceClientDiscount = 0;
                Model.GuestPriceClientNet = Model.GuestPriceClient;

                // A rate above 0 cuts the client price, e.g. 22.38 × 0.05 = 1.119 off, leaving
                // 21.261; the same discount is taken from the company net below.
                if (Model.FeeDiscountX100 > 0)
                {
                    Model.GuestPriceClientDiscount = Model.GuestPriceClient * Model.FeeDiscountX100;
                    Model.GuestPriceClientNet = Model.GuestPriceClient - Model.GuestPriceClientDiscount;
                }
                // The bank fee is applied only when GuestPriceBank is already positive on entry;
                // it is then recomputed from the client net and FeeBankX100 and added to it.
                if (Model.GuestPriceBank > 0)
                {
                    Model.GuestPriceBank = Model.GuestPriceClientNet * Gbl.FeeParams.Model.FeeBankX100;
                    Model.GuestPriceClientNet += Model.GuestPriceBank;
                }
                Model.GuestPriceCompNet = Model.GuestPriceCompany - Model.GuestPriceClientDiscount + sumComission;

                // Tip, surcharge, the flat service fee, intercity, tolls and other charges are
                // added to the client net, all still unrounded.
                Model.PriceTotal = Model.GuestPriceClientNet + Model.PriceDrivTip + Model.PriceSurcharge
                    + Model.FeeServiceFQ + Model.PriceInterCity + Model.PriceTolls + Model.PriceOthers;

                // Rounding comes after every sum, so the rounded parts need not add up exactly to
                // the rounded totals.
                Model.GuestPriceKm = Math.Round(Model.GuestPriceKm, 2);
                Model.GuestPriceTime = Math.Round(Model.GuestPriceTime, 2);
                Model.GuestPriceDriver = Math.Round(Model.GuestPriceDriver, 2);
                Model.GuestPriceDrivNet = Math.Round(Model.GuestPriceDrivNet, 2);
                Model.GuestPriceCompany = Math.Round(Model.GuestPriceCompany, 2);
                Model.GuestPriceTax = Math.Round(Model.GuestPriceTax, 2);
                Model.GuestPriceService = Math.Round(Model.GuestPriceService, 2);
                Model.GuestPriceClientDiscount = Math.Round(Model.GuestPriceClientDiscount, 2);
                Model.GuestPriceClientNet = Math.Round(Model.GuestPriceClientNet, 2);
                Model.GuestPriceCompNet = Math.Round(Model.GuestPriceCompNet, 2);
                Model.PriceTotal = Math.Round(Model.PriceTotal, 2);

                // When AppFeesLogic.Read has set DecPre to 0 because cents are off, the client net
                // and total also go through Gbl.RoundCeiling with 100; the other fields keep two
                // decimals.
                if (Gbl.DecPre <= 0)
                {
                    Model.GuestPriceClientNet = Gbl.RoundCeiling(Model.GuestPriceClientNet, 100);
                    Model.PriceTotal = Gbl.RoundCeiling(Model.PriceTotal, 100);
                }
                await Task.Run(() => { return true; });
            }
            catch (Exception e)
            {
                Gbl.HttpLogError("AppTripLogic.CalcPriceAsync:" + e.Message);
            }
        }

        /// <summary>
        /// Set formatted vals for showing.
        /// </summary>
        /// <returns></returns>
        public async Task SetFmtVals()
        {
            try
            {
                // Only the display copies change, never Model. With miles, kilometres are divided
                // by 1.609, so 16.09 km shows as 10.
                if (Gbl.FeeParams.Model.FmtMileKm == true)
                {
                    FactDistance = Model.FactKm;
                    GuestDistance = Model.GuestKm;
                    MileKm = "Km";
                }
                else
                {
                    FactDistance = (Model.FactKm / 1.609M);
                    GuestDistance = (Model.GuestKm / 1.609M);
                    MileKm = "Mi";
                }
                await Task.Run(() => { return true; });
            }
            catch (Exception e)
            {
                Gbl.HttpLogError("AppTripLogic.SetFmtVals:" + e.Message);
            }

        }

        /// <summary>
        /// Http Get last trip
        /// </summary>
        /// <returns></returns>
        public async Task<string> HttpGetTrip()
        {
            string Resp = "";
            try
            {
                // The result goes to Gbl.Trip.Model, not this Model: the data node is mapped on
                // success, otherwise the model is reset, and the raw reply is returned either way.
                Resp = await Data.HttpGetTrip(string.Empty);

                if (AppServices.JsonHelper.IsSuccessTrue(Resp))
                {
                    Gbl.Trip.Model = (AppTripModelApi)AppServices.JsonHelper.GetObjectByPath(Gbl.Trip.Model, Resp, "data");
                }
                else
                {
                    Gbl.Trip.Model = new AppTripModelApi();
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Http Get all trips
        /// </summary>
        /// <returns></returns>
        public async Task<string> HttpGetTripsList()
        {
            string Resp = "";
            try
            {
                // Clearing first means an unsuccessful reply or an error leaves Gbl.Trip.ModelList
                // empty.
                Gbl.Trip.ModelList.Clear();

                Resp = await Data.HttpGetTripsList();

                if (AppServices.JsonHelper.IsSuccessTrue(Resp))
                {
                    Gbl.Trip.ModelList = (List<AppTripModelApi>)AppServices.JsonHelper.GetObjectByPath(Gbl.Trip.ModelList, Resp, "data");
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Http Request a Trip to a driver.
        /// Sends a request to ask a driver for a trip ride.
        /// </summary>
        /// <returns></returns>
        public async Task<string> HttpAskTrip()
        {
            string Resp = "";
            try
            {

                string s = "";
                // All checks run and their messages are joined one per line; any message blocks
                // the request and is returned instead. The passenger name is read from
                // Gbl.Trip.Model.
                if (Model.IsFreeDropoff == false && Model.Steps_.Count <= 0)
                {
                    s += "► Debe enrutar su servicio para poder calcular el valor estimado, o pida servicio de taximetro." + Environment.NewLine;
                }
                if (Model.PriceTotal <= 0)
                {
                    s += "► No hay precio estimado." + Environment.NewLine;
                }
                if (Gbl.User.Model.IsPartner && string.IsNullOrEmpty(Gbl.Trip.Model.ContactName))
                {
                    s += "► Debe digitar nombre del pasajero." + Environment.NewLine;
                }
                if (string.IsNullOrEmpty(s))
                {
                    // Only a successful reply with numeric data becomes the confirmation text;
                    // otherwise the raw reply is returned. Model.id is set only for non-partners.
                    Resp = await Data.HttpAskTrip();

                    if (AppServices.JsonHelper.IsSuccessTrue(Resp))
                    {
                        string d = await AppServices.JsonHelper.GetKeyValue(Resp, "data");
                        if (Microsoft.VisualBasic.Information.IsNumeric(d))
                        {
                            if (Gbl.User.Model.IsPartner == false)
                            {
                                Model.id = Int64.Parse(d);
                            }
                            Resp = "SERVICIO # " + d + " REGISTRADO, ESPERE ASIGANACIÓN DE VEHICULO.";
                        }
                    }
                }
                else
                {
                    Resp = s;
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Envia datos del servicio
        /// </summary>
        /// <param name="pTripId"></param>
        /// <returns></returns>
        public async Task<string> HttpFinishTrip(Int64 pTripId)
        {
            string Resp = "";
            try
            {
                // Numeric data sets Model.id and the finish text; success without a number sets
                // Model.id to 0 and returns the raw reply; a failed reply leaves Model.id
                // unchanged.
                Resp = await Data.HttpFinishTrip(pTripId);
                if (AppServices.JsonHelper.IsSuccessTrue(Resp))
                {
                    string d = await AppServices.JsonHelper.GetKeyValue(Resp, "data");
                    if (Microsoft.VisualBasic.Information.IsNumeric(d))
                    {
                        Model.id = Int64.Parse(d);
                        Resp = "SERVICIO # " + d + " FINALIZADO.";
                    }
                    else
                    {
                        Model.id = 0;
                    }
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Despacha un servicio hacia un conductor especifico.
        /// </summary>
        /// <param name="pTripId"></param>
        /// <param name="pDriverId"></param>
        /// <returns></returns>
        public async Task<string> HttpDispatchTrip(string pTripId, string pDriverId)
        {
            string Resp = "";
            try
            {
                // Reply handling matches HttpFinishTrip, with the dispatch text on a numeric id.
                Resp = await Data.HttpDispatchTrip(pTripId, pDriverId);
                if (AppServices.JsonHelper.IsSuccessTrue(Resp))
                {
                    string d = await AppServices.JsonHelper.GetKeyValue(Resp, "data");
                    if (Microsoft.VisualBasic.Information.IsNumeric(d))
                    {
                        Model.id = Int64.Parse(d);
                        Resp = "SERVICIO # " + d + " EN DESPACHO, ESPERE CONFIRMACIÓN.";
                    }
                    else
                    {
                        Model.id = 0;
                    }
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }


        /// <summary>
        /// Cancela un servicio, ya sea desde la parte financiera o de conductores.
        /// </summary>
        /// <param name="pTripId"></param>
        /// <returns></returns>
        public async Task<string> HttpCancelTrip(Int64 pTripId)
        {
            string Resp = "";
            try
            {
                // Reply handling matches HttpFinishTrip, with the cancellation text on a numeric
                // id.
                Resp = await Data.HttpCancelTrip(pTripId);
                if (AppServices.JsonHelper.IsSuccessTrue(Resp))
                {
                    string d = await AppServices.JsonHelper.GetKeyValue(Resp, "data");
                    if (Microsoft.VisualBasic.Information.IsNumeric(d))
                    {
                        Model.id = Int64.Parse(d);
                        Resp = "SERVICIO # " + d + " EN CANCELACIÓN, ESPERE CONFIRMACIÓN.";
                    }
                    else
                    {
                        Model.id = 0;
                    }
                }
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }


    }
}
