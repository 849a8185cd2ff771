/*
 * Request body with a PhysioInfo block, patient, doctor and technician identifiers, a date, three
 * prices, month and service type. It ends with a Details list of tariff lines carrying prices, a
 * quantity and two flags.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreatePhysioPrescDto
    {
        public PhysioInfo PhysioInfo { get; set; }
        public int EprsCID { get; set; }
        public string Partypecode { get; set; }
        public string Nationalcode { get; set; }
        public string DoCMDID { get; set; }
        public string TecHMDID { get; set; }
        public string Prescdate { get; set; }
        public string PatienTMOBILE { get; set; }
        /// <summary>
        /// Plain int fields, unlike the nullable ones in the other prescription requests, so
        /// anything left unset holds 0.
        /// </summary>
        public int RequesTPRICE { get; set; }
        public int ISPRICE { get; set; }
        public int TecHPRICE { get; set; }
        public string Month { get; set; }
        public string ServicETYPE { get; set; }
        public List<Detail> Details { get; set; } = new();
    }

    public class PhysioInfo
    {
        public string TreatmentPhysio { get; set; }
    }

    /// <summary>
    /// Declared at namespace level rather than nested, so it is visible throughout the namespace.
    /// Inside classes that declare their own nested Detail, the unqualified name still means the
    /// nested one.
    /// </summary>
    public class Detail
    {
        public string PaRTAREFCODE { get; set; }
        public int PaRTAREFPRICE { get; set; }
        public int IteMISPRICE { get; set; }
        public int TareFPRICE { get; set; }
        public int TareFTECHPRICE { get; set; }
        public int RequesTQTY { get; set; }
        public bool IS2K { get; set; }
        public bool Spiral { get; set; }
    }
}
