/*
 * Generic two-level reply envelope. The outer object holds Status, Family and Reason, and Data
 * nests a second level. That second level repeats those three fields and adds the typed List
 * payload, a Total count, a HasError flag and a list of Problem entries.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverBaseResponse<TData>
    {
        public int Status { get; set; }
        public string Family { get; set; } = string.Empty;
        public string Reason { get; set; } = string.Empty;

        public DataResponse<TData> Data { get; set; }
    }
    public class DataResponse<TData>
    {
        public TData List { set; get; }
        /// <summary>
        /// Typed as object, so its runtime shape depends on the deserializer that filled it; the
        /// typed payload lives in List instead.
        /// </summary>
        public object Data { set; get; }
        public int Total { set; get; }
        public bool HasError { set; get; }
        public int Status { set; get; }
        /// <summary>
        /// Starts as an empty list, so it is non-null unless a payload explicitly sets it to null.
        /// </summary>
        public List<Problem> Problems { set; get; } = new List<Problem>();
        public string Family { set; get; } = string.Empty;
        public string Reason { set; get; } = string.Empty;

    }

    public class Problem
    {
        public string tarefCode { set; get; } = string.Empty;
        public string error_Code { set; get; }
        public string error_Msg { set; get; }
        public string complemantary_Msg { set; get; }

    }
}
