/*
 * Shapes the request and response of a prescription registration call to an external armed forces
 * service, nested in one static class. The request carries patient and prescriber identity, a list
 * of services to prescribe and a list of prescribe-service UUIDs to delete. The response echoes
 * the identity fields and adds amounts, rejection and cancellation fields, and per-service results
 * with messages. Most response values are strings, counts and flags included.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesRegisterPrescriptionDto
{
    public class Request
    {
        public string NationalNumber { get; set; }
        public string NomedicalSystem { get; set; }
        public string MedicalSystemType { get; set; }
        public string Mobile { get; set; }
        public string TrackingCode { get; set; }
        public string ReferingCode { get; set; }
        public string PatientComplaintCode { get; set; }
        /// <summary>
        /// Each entry names a prescribed service by its UUID, the same PrescribeServiceUuid field
        /// that the response items carry.
        /// </summary>
        public List<PrescriptionInputApiDeleteModelListDtos> PrescriptionInputApiDeleteModelList { get; set; }
        /// <summary>
        /// Items to prescribe. Count and BulkId are ints here, while the response returns them as
        /// strings.
        /// </summary>
        public List<PrescriptionInputApiModelListDtos> PrescriptionInputApiModelList { get; set; }
    }

    public class PrescriptionInputApiDeleteModelListDtos
    {
        public string PrescribeServiceUuid { get; set; }
    }

    public class PrescriptionInputApiModelListDtos
    {
        public string Terminology { get; set; }
        public string PrescriptionTypeCode { get; set; }
        public string Code { get; set; }
        public int Count { get; set; }
        public int BulkId { get; set; }
        public string Consumption { get; set; }
        public string ConsumptionInstruction { get; set; }
        public string Description { get; set; }
        public bool Emergency { get; set; }
        public string HospitalName { get; set; }
    }

    public class Response
    {
        public string NationalNumber { get; set; }
        public string MedicalSystemType { get; set; }
        public string NomedicalSystem { get; set; }
        public string Mobile { get; set; }
        public string QuotaOrganization { get; set; }
        /// <summary>
        /// Franchise and total amounts are strings, so any arithmetic on them needs parsing first.
        /// </summary>
        public string PatientFranshiz { get; set; }
        public string TotalAmounts { get; set; }
        public string Reject { get; set; }
        public string TrackingCode { get; set; }
        public string Hid { get; set; }
        public string ReferringCode { get; set; }
        public string PatientComplaintCode { get; set; }
        public string PatientComplaintDesc { get; set; }
        public string Cancellation { get; set; }
        public string CancellationCode { get; set; }
        public List<PrescriptionOutputApiModelListDto> PrescriptionOutputApiModelList { get; set; }
    }

    public class PrescriptionInputApiDeleteModelListDto
    {
        public string PrescribeServiceUuid { get; set; }
    }

    public class PrescriptionInputApiModelListDto
    {
        public string Terminology { get; set; }
        public string PrescriptionTypeCode { get; set; }
        public string Code { get; set; }
        public int Count { get; set; }
        public int BulkId { get; set; }
        public string Consumption { get; set; }
        public string ConsumptionInstruction { get; set; }
        public string Description { get; set; }
        public bool Emergency { get; set; }
        public string HospitalName { get; set; }
    }

    /// <summary>
    /// One status message attached to a returned prescription item, holding a code, a text and a
    /// status.
    /// </summary>
    public class MessageDto
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// One prescribed service as returned. Every field here is a string, including Count, BulkId
    /// and Emergency. Beyond the input fields, it adds descriptions for the consumption fields, a
    /// creation date, a presented count, a service name and the service's UUID.
    /// </summary>
    public class PrescriptionOutputApiModelListDto
    {
        public string Terminology { get; set; }
        public string PrescriptionTypeCode { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Count { get; set; }
        public string Consumption { get; set; }
        public string ConsumptionDesc { get; set; }
        public string ConsumptionInstruction { get; set; }
        public string ConsumptionInstructionDesc { get; set; }
        public string CreationDate { get; set; }
        public string Emergency { get; set; }
        public string HospitalName { get; set; }
        public string Presentedcount { get; set; }
        public string NameService { get; set; }
        public string BulkId { get; set; }
        /// <summary>
        /// Holds the same field that Request's delete list carries, so a returned item can be named
        /// there in a later request.
        /// </summary>
        public string PrescribeServiceUuid { get; set; }
        public string ShouldSendToEsalat { get; set; }
        public List<MessageDto> Messages { get; set; }
    }
}
