/*
 * Flat record of one registration result, with no nested arrays. It holds the registration and
 * prescription ids, doctor and center fields, payer type, dates and three whole-number price
 * totals.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverParaListResponse
    {
        public int registeR_ID { get; set; }
        public int eprsC_ID { get; set; }
        public string doC_MDID { get; set; }
        public string doC_FULL_NAME { get; set; }
        public string doC_SPEC_CODE { get; set; }
        public string doC_SPEC_DESC { get; set; }
        public string paR_CODE { get; set; }
        /// <summary>
        /// This is an int here, while DarmanApiRequestParPresResponse declares the same field as
        /// object, so a value taken from that type needs conversion before it is assigned here.
        /// </summary>
        public int patienT_AMOUNT { get; set; }
        public string paR_NAME { get; set; }
        public string paR_USER { get; set; }
        public string partypecode { get; set; }
        public string partypedesc { get; set; }
        public string prescdate { get; set; }
        public string regdate { get; set; }
        public int requesT_PRICE { get; set; }
        public int iS_PRICE { get; set; }
        public int tecH_PRICE { get; set; }
        public string month { get; set; }
        public object montH_DESC { get; set; }
        public string servicE_TYPE_CODE { get; set; }
        public string servicE_TYPE_DESC { get; set; }
        public string year { get; set; }
        public string tecH_MDID { get; set; }


    }

}
