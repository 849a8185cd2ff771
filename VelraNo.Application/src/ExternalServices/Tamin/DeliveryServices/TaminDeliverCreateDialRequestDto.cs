/*
 * Request body made of a header and an array of Details. The header holds a nested
 * userInformation, an int id, party type and patient national code, doctor and technician
 * identifiers, mobile and bed number. Each Details entry holds device, time and shift strings, a
 * comment, and one tariff part and one drug part.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreateDialRequestDto
    {
        /// <summary>
        /// Carries no ignore attribute, so it is serialized with the other fields, unlike the
        /// same-named property in the para-clinic request body.
        /// </summary>
        public UserInformation userInformation { get; set; }
        public int eprsC_ID { get; set; }
        public string partypecode { get; set; }
        public string nationalcode { get; set; }
        public string doC_MDID { get; set; }
        public string tecH_MDID { get; set; }
        public string patienT_MOBILE { get; set; }
        public int beD_NUMBER { get; set; }
        public Details[] details { get; set; }

        public class UserInformation
        {
            public string parID { get; set; }
        }

        public class Details
        {
            public string powdeR_TP { get; set; }
            public string devicE_ID { get; set; }
            public string starT_TIME { get; set; }
            public string enD_TIME { get; set; }
            public string shifT_NUMBER { get; set; }
            public string dialcomment { get; set; }
            public Dialtarefdetails dialtarefdetails { get; set; }
            public Daildrugdetails daildrugdetails { get; set; }
        }

        public class Dialtarefdetails
        {
            public string diaL_TAREF_CODE { get; set; }
            /// <summary>
            /// Quantity and the iS2K flag are strings here, unlike the int and bool used for the
            /// same data in the other request bodies.
            /// </summary>
            public string requesT_QTY { get; set; }
            public string iS2K { get; set; }
        }
        public class Daildrugdetails
        {
            public string diaL_DRUG_CODE { get; set; }
            /// <summary>
            /// Also a string, so any numeric check on the quantity is left to whoever fills it.
            /// </summary>
            public string requesT_QTY { get; set; }
        }
    }
}
