/*
 * Request filters a patient's prescriptions by doctor identifiers and a FromDate to ToDate range
 * held as strings. Each Response row gives a PrescriptionUuid, the key
 * ArmedForcesDoctorMedicalHistoryDetailDto.Request takes.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesDoctorMedicalHistoryDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? NoMedicalSystem { get; set; }
        public string? MedicalSystemType { get; set; }
        public string? FromDate { get; set; }
        public string? ToDate { get; set; }
    }

    public class Response
    {
        public string? PrescriptionUuid { get; set; }
        public string? TajvizTypeDesc { get; set; }
        public string? ReferralDate { get; set; }
        /// <summary>
        /// trackingCode keeps its lowercase name, unlike the other properties.
        /// </summary>
        public string? trackingCode { get; set; }
    }
}
