/*
 * Holds one delivered-prescription record per row, tagged with a NationalCode inside a center,
 * with doctor, party, service-type and price fields. Dates, month and year are kept as strings,
 * and the ids and prices are nullable ints.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TaminDeliveredPrescribtion : BaseCenterEntity
    {
        /// <summary>
        /// Property names keep their mixed casing exactly as written, so any mapping that matches
        /// by name sees these spellings.
        /// </summary>
        public string NationalCode { get; set; }
        public int? registeR_ID { get; set; }
        public int? eprsC_ID { get; set; }
        public string doC_MDID { get; set; }
        public string doC_FULL_NAME { get; set; }
        public string doC_SPEC_CODE { get; set; }
        public string doC_SPEC_DESC { get; set; }
        public string paR_CODE { get; set; }
        public int? patienT_AMOUNT { get; set; }
        public string paR_NAME { get; set; }
        public string paR_USER { get; set; }
        public string partypecode { get; set; }
        public string partypedesc { get; set; }
        /// <summary>
        /// prescdate and regdate are plain strings; no date parsing or format check happens here.
        /// </summary>
        public string prescdate { get; set; }
        public string regdate { get; set; }
        public int? requesT_PRICE { get; set; }
        public int? iS_PRICE { get; set; }
        public int? tecH_PRICE { get; set; }
        public string month { get; set; }
        public string servicE_TYPE_CODE { get; set; }
        public string servicE_TYPE_DESC { get; set; }
        public string year { get; set; }
        public string ParT { get; set; }
        public string paR_TAREF_CODEs { get; set; }

    }
}
