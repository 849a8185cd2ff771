/*
 * Request body with patient, party type and doctor identifiers, a month, a service type, a serial
 * string and a Details list of code and quantity pairs, which starts empty.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreateNoneElEprescDto
    {
        public string PATIENTID { get; set; }
        public string PARTYPECODE { get; set; }
        public string DOC_MDID { get; set; }
        public string PATIENT_MOBILE{ get; set; }
        /// <summary>
        /// A byte, so the value must fit 0 to 255.
        /// </summary>
        public byte MONTH { get; set; }
        public string SERVICE_TYPE { get; set; }
        public string BletSerial { get; set; }
        public List<DetailDto> Details { get; set; } = new();
        public class DetailDto
        {
            public string PAR_TAREF_CODE { get; set; }
            public int REQUEST_QTY { get; set; }


        }
    }
}
