/*
 * Read model made of a nullable EPRSCID, province, party type, patient national code, doctor
 * fields, date, comments, mobile and a reason string. It also holds a Details list of lines with
 * code, name, price, party type, and requested and remaining quantities. A separate record wraps a
 * list of items under List.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDelivergetParaEpresDetailDto
    {
        public long? EPRSCID { get; set; }
        public string PROVINCE { get; set; }

        public string PARTYPECODE { get; set; }
        public string PARTYPEDESC { get; set; }

        public string NATIONALCODE { get; set; }

        public string DOCMDID { get; set; }
        public string DOCNAME { get; set; }
        public string DOCSPEC { get; set; }

        public string PRESCDATE { get; set; }
        public string COMMENTS { get; set; }
        public string PATIENTMOBILE { get; set; }
        public string REFERREASON { get; set; }

        /// <summary>
        /// Not initialized, so it stays null when the payload omits it.
        /// </summary>
        public List<Detail> Details { get; set; }

        public class Detail
        {
            public string PARTAREFCODE { get; set; }
            public string PARTAREFNAME { get; set; }
            public int? PARTAREFPRICE { get; set; }
            public string PARTYPECODE { get; set; }
            public string PARTYPENAME { get; set; }
            public int? REQUESTQTY { get; set; }
            /// <summary>
            /// Nullable like REQUESTQTY, so a missing count stays null rather than reading as 0.
            /// </summary>
            public int? REMAININGQTY { get; set; }

        }
    }
    /// <summary>
    /// Positional record: List is an init-only property, and two instances compare equal when they
    /// hold the same List reference.
    /// </summary>
    public record TaminDeliverGetParaEpresResponseDto(List<TaminDeliverGetParaEpresListDto> List);
}
