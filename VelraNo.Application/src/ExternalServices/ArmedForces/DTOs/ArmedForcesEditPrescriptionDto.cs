/*
 * Describes a prescription edit. Request sends the prescription UUID, the referring code and an
 * array of service lines. Response echoes those identifiers along with a message, a tracking code
 * and per-line results that include price and amount figures.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesEditPrescriptionDto
{
    public class Request
    {
        /// <summary>
        /// Nullable array in which each element is one service line, keyed by PrescribeServiceUuid
        /// and Code.
        /// </summary>
        public ServiceRequestModelListDto[]? ServiceRequestModelList { get; set; }
        public string? RefferingCode { get; set; }
        public string? PrescriptionUuid { get; set; }
        /// <summary>
        /// Otc, Emergency, Type and OrderType are int rather than bool or enum, so callers pass
        /// numbers. Emergency is a bool in the detail responses but an int here.
        /// </summary>
        public class ServiceRequestModelListDto
        {
            public string? PrescribeServiceUuid { get; set; }
            public string? Code { get; set; }
            /// <summary>
            /// Count and PrescribeCount are separate values, and both stay 0 unless set;
            /// DeliveredDate is also an int, not a date type.
            /// </summary>
            public int Count { get; set; }
            public int PrescribeCount { get; set; }
            public string? Consumption { get; set; }
            public string? ConsumptionInstruction { get; set; }
            public string? Description { get; set; }
            public int BulkId { get; set; }
            public int Otc { get; set; }
            public int Emergency { get; set; }
            public int Type { get; set; }
            public int OrderType { get; set; }
            public int DeliveredDate { get; set; }
        }
    }

    public class Response
    {
        /// <summary>
        /// Holds one result per service line, each with its own Message next to the top-level
        /// Message.
        /// </summary>
        public ServiceResponseModelListDto[]? ServiceResponseModelList { get; set; }
        public string? Message { get; set; }
        public string? TrackingCode { get; set; }
        public string? RefferingCode { get; set; }
        public string? PrescriptionUuid { get; set; }
        public class ServiceResponseModelListDto
        {
            public string? PrescribeServiceUuid { get; set; }
            public string? Code { get; set; }
            public int Count { get; set; }
            public string? Message { get; set; }
            public int PresentedCount { get; set; }
            public int CommitmentCount { get; set; }
            public string? Consumption { get; set; }
            public string? ConsumptionDesc { get; set; }
            public string? ConsumptionInstruction { get; set; }
            public string? ConsumptionInstructionDesc { get; set; }
            /// <summary>
            /// Price, OrgAmount, PatientAmount and TotalAmount are int, so they hold whole values
            /// only. NextDate and ShouldSendToEsalat are ints as well.
            /// </summary>
            public int Price { get; set; }
            public int OrgAmount { get; set; }
            public int PatientAmount { get; set; }
            public int TotalAmount { get; set; }
            public int NextDate { get; set; }
            public int ShouldSendToEsalat { get; set; }
            public int BulkId { get; set; }
            public int Otc { get; set; }
        }
    }
}
