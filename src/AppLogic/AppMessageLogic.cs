/*
 * Wraps AppMessageData so callers get messages without handling exceptions. Save sends Props and
 * returns the data layer's reply or the error text. The two Read overloads return one message by
 * id or the list of unread messages, and fall back to an empty model or an empty list after
 * logging the error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LantaNia.AppData;
using LantaNia.AppModel;

namespace LantaNia.AppLogic
{
    class AppMessageLogic
    {
        /// <summary>
        /// All storage and lookup goes through this data object; Save passes Props to it unchanged.
        /// </summary>
        private AppMessageData Data = new AppMessageData();

        public AppMessageModel Props = new AppMessageModel();

        public AppMessageLogic()
        {
            this.Props = new AppMessageModel();
        }

        /// <summary>
        /// Guarda mensaje
        /// </summary>
        /// <returns></returns>
        public async Task<string> Save()
        {
            // Unlike the reads, a failure here is not logged; only its message goes back to the
            // caller.
            string Resp;
            try
            {
                Resp = await Data.Save(this.Props);
            }
            catch (Exception e)
            {
                Resp = e.Message;
            }
            return Resp;
        }

        /// <summary>
        /// Lee mensaje por ID
        /// </summary>
        /// <returns></returns>
        public async Task<AppMessageModel> Read(Int64 id)
        {
            // A failed read returns this fresh empty model rather than throwing.
            AppMessageModel obj = new AppMessageModel();
            try
            {
                obj = await Data.Read(id);
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppMessageLogic.Read:" + e.Message);
            }
            return obj;
        }

        /// <summary>
        /// Lee lista mensajes no leidos.
        /// </summary>
        /// <returns></returns>
        public async Task<List<AppMessageModel>> Read()
        {
            // The empty list is returned when the data call throws.
            List<AppMessageModel> tbl = new List<AppMessageModel>();
            try
            {
                tbl = await Data.Read();
            }
            catch (Exception e)
            {
                Gbl.FileLogError("AppMessageLogic.Read1:" + e.Message);
            }
            return tbl;
        }
    }
}
