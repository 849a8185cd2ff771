/*
 * Request body with patient, doctor and technician identifiers and an array of Details lines, each
 * a tariff code, price, quantity and iS2K flag.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreateParaClinicPresDto
    {
        /// <summary>
        /// This is Newtonsoft's attribute: Newtonsoft.Json skips the property, but System.Text.Json
        /// does not recognize it and would still write it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public UserInformation userInformation { get; set; }
       

        public int eprsC_ID { get; set; }
        public string partypecode { get; set; }
        public string nationalcode { get; set; }
        public string doC_MDID { get; set; }
        public string tecH_MDID { get; set; }
       
        public string patienT_MOBILE { get; set; }

        public Details[] details { get; set; }

        public class UserInformation
        {
            public string parID { get; set; }
        }

        public class Details
        {
            public string paR_TAREF_CODE { get; set; }
            public int tareF_PRICE { get; set; }
            public int requesT_QTY { get; set; }
            public bool iS2K { get; set; }
        }
    }

}
