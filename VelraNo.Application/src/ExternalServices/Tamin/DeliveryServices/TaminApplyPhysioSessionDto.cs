/*
 * Carries a request ID, a session number, two identifier strings and a list of Detail lines, each
 * a code, a price, a quantity and a flag. Details has no default and starts null, so assign it
 * before adding lines.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminApplyPhysioSessionDto
    {
        public int RequestID { get; set; }
        public string PARTYPECODE { get; set; }
        public int SessionNo { get; set; }
        public string TecHMDID { get; set; }
        public List<Detail> Details { get; set; }

        public class Detail
        {
            public string PARTAREFCODE { get; set; }
            public int TAREFTECHPRICE { get; set; }
            public int REQUESTQTY { get; set; }
            public bool IS2K { get; set; }
        }
    }
}
