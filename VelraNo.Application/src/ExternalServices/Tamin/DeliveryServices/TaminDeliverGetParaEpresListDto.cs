/*
 * One record of a prescription list, holding header fields for the payer, the patient national
 * code and the doctor. Its details array has one entry per requested service, with prices,
 * requested, remaining and maximum quantities, and per-item error and warning flags with their
 * lists.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverGetParaEpresListDto
    {
        public int eprsC_ID { get; set; }
        public string partypecode { get; set; }
        public string partypedesc { get; set; }
        public string nationalcode { get; set; }
        public string doC_MDID { get; set; }
        public string doC_NAME { get; set; }
        public string doC_SPEC { get; set; }
        public string prescdate { get; set; }
        public object comments { get; set; }
        public object refeR_REASON { get; set; }
        public Details[] details { get; set; }

        /// <summary>
        /// Nested class, so outside code names it TaminDeliverGetParaEpresListDto.Details. The
        /// details array stays null when the reply has no details field, and isError and isWarning
        /// read false when absent.
        /// </summary>
        public class Details
        {
            public string paR_TAREF_CODE { get; set; }
            public string paR_TAREF_NAME { get; set; }
            public int paR_TAREF_PRICE { get; set; }
            public int paR_TAREF_2K_PRICE { get; set; }
            public string paR_TYPE_CODE { get; set; }
            public string paR_TYPE_NAME { get; set; }
            public int requesT_QTY { get; set; }
            public int remaininG_QTY { get; set; }
            public int max_QTY { get; set; }
            public bool isError { get; set; }
            public bool isWarning { get; set; }
            public object[] errors { get; set; }
            public string[] warnings { get; set; }
        }
    }

}
