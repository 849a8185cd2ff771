/*
 * Flat reply envelope with a status and its description, the typed Data payload directly at top
 * level, a WarningToken string, and a list of ProblemDto entries. Each ProblemDto has a code, an
 * int type and section, a description and an untyped TechnicalInfo object.
 */
using DNTPersianUtils.Core;
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverBaseResponseV1<TData>
    {
        public int Status { get; set; }
        public string StatusDesc { get; set; }
        public TData Data { get; set; }
        public string WarningToken { get; set; }
        public List<ProblemDto> Problems { get; set; } = new();

        public class ProblemDto
        {
            public string Code { get; set; }
            public int ProblemType { get; set; }
            public int Section { get; set; }
            public string Description { get; set; }
            public object TechnicalInfo { get; set; }
        }
    }

}
