/*
 * Request body that mirrors TaminDeliverCreateLabPrescDto field for field: a PrescInfo block,
 * header fields for party type, patient, doctor, technician, date, prices, month and service type,
 * and a Details list of tariff lines. The differences are that property names are cased
 * differently and eprsC_ID is not nullable.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreateParaClinicPresDtoV1
    {
        public PrescInfoDto PrescInfo { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value holds 0 rather than null.
        /// </summary>
        public long eprsC_ID { get; set; }
        public string partypecode { get; set; }
        public string nationalcode { get; set; }
        public string doC_MDID { get; set; }
        public string tecH_MDID { get; set; }
        public string prescdate { get; set; }
        public string patienT_MOBILE { get; set; }
        public int? requesT_PRICE { get; set; }
        public int? iS_PRICE { get; set; }
        public int? tecH_PRICE { get; set; }
        public string month { get; set; }
        public string servicE_TYPE { get; set; }
        public string CodingTermin { get; set; }

        /// <summary>
        /// Starts empty; each Detail keeps its prices, quantity and flags nullable like the
        /// header's numbers.
        /// </summary>
        public List<Detail> Details { get; set; } = new();

        public class Detail
        {
            public string paR_TAREF_CODE { get; set; }
            public int? paR_TAREF_PRICE { get; set; }
            public int? iteM_IS_PRICE { get; set; }
            public int? tareF_PRICE { get; set; }
            public int? tareF_TECHPRICE { get; set; }
            public int? requesT_QTY { get; set; }
            public bool? iS2K { get; set; }
            public bool? spiral { get; set; }
        }
        public class PrescInfoDto
        {
            public int? GrpCode { get; set; }
            public int? DiagnoseCode { get; set; }
            public string DiagnoseComment { get; set; }
        }
    }
}
