/*
 * Request body made of a PrescInfo block with group and diagnose codes, and header fields for
 * party type, patient, doctor, technician, date, mobile, prices, month and service type. It ends
 * with a Details list of tariff lines, each with prices, a quantity and two flags.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreateLabPrescDto
    {
        public class PrescInfoDto
        {
            public int? GrpCode { get; set; }
            public int? DiagnoseCode { get; set; }
            public string DiagnoseComment { get; set; }
        }

        public PrescInfoDto PrescInfo { get; set; }
        /// <summary>
        /// Every numeric and flag field in this class and in Detail is nullable, so an unset value
        /// stays null rather than 0 or false and can be told apart from a real zero.
        /// </summary>
        public long? EPRSCID { get; set; }
        public string Partypecode { get; set; }
        public string Nationalcode { get; set; }
        public string DoCMDID { get; set; }
        public string TecHMDID { get; set; }
        public string Prescdate { get; set; }
        public string PatienTMOBILE { get; set; }
        public int? RequesTPRICE { get; set; }
        public int? ISPRICE { get; set; }
        public int? TecHPRICE { get; set; }
        public string Month { get; set; }
        public string ServicETYPE { get; set; }
        public string CodingTermin { get; set; }

        /// <summary>
        /// Starts empty, so lines can be added without first creating the list.
        /// </summary>
        public List<Detail> Details { get; set; } = new();
        public class Detail
        {
            public string PaRTAREFCODE { get; set; }
            public int? PaRTAREFPRICE { get; set; }
            public int? IteMISPRICE { get; set; }
            public int? TareFPRICE { get; set; }
            public int? TareFTECHPRICE { get; set; }
            public int? RequesTQTY { get; set; }
            public bool? IS2K { get; set; }
            public bool? Spiral { get; set; }
        }
    }
}
