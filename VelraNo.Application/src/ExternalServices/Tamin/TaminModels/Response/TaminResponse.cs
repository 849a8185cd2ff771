/*
 * Shapes that hold Tamin service replies and carry no logic. A generic envelope pairs status,
 * family and reason with a typed data payload. The registration reply has the same fields but
 * fixes data to Data, whose Result holds the error values and the tracking and head ids. Delete
 * and update replies share a flat statusCode and errMessage pair.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.Response
{
    public class TaminApiResponse<T>
    {
        public int status { get; set; }
        public string family { get; set; }
        public string reason { get; set; }
        public T data { get; set; }
    }

    public class TaminDeleteResponse
    {
        public string statusCode { get; set; }
        public string errMessage { get; set; }
    }

    public class TaminHasMetricResponse
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string birthDate { get; set; }
        public string nationalCode { get; set; }
        public string traceCode { get; set; }
        public bool hasDeserve { get; set; }
        public bool special { get; set; }

    }

    public class TaminRegistrationPrescriptionResponse
    {
        public int status { get; set; }
        public string family { get; set; }
        public string reason { get; set; }
        public Data data { get; set; }
    }

    public class Data
    {
        public Result result { get; set; }
    }

    public class Result
    {
        /// <summary>
        /// Typed as object, so these hold whatever the deserializer builds for the value and must
        /// be type-checked before use.
        /// </summary>
        public object error_Msg { get; set; }
        public object error_Code { get; set; }
        public string complemantary_Msg { get; set; }
        public string head_EPRSC_ID { get; set; }
        public string trackingCode { get; set; }
    }

    public class TaminUpdatePrescriptionResponse
    {
        public string statusCode { get; set; }
        public string errMessage { get; set; }
    }
}
