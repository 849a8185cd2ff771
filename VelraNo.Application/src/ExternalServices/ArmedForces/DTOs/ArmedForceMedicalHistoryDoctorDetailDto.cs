/*
 * Request and response shapes for fetching one prescription's detail lines by national number and
 * prescription UUID. Both are plain property bags with no logic or validation.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForceMedicalHistoryDoctorDetailDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? PrescriptionUUID { get; set; }
    }

    public class Response
    {
        public string? Code { get; set; }
        public string? FullName { get; set; }
        /// <summary>
        /// Count and PresentedCount are strings here, while
        /// ArmedForcesDoctorMedicalHistoryDetailDto types them as int.
        /// </summary>
        public string? Count { get; set; }
        public string? Consumption { get; set; }
        public string? ConsumptionInstruction { get; set; }
        public string? Description { get; set; }
        public bool Emergency { get; set; }
        public string? PresentedCount { get; set; }
        public string? CreationDate { get; set; }
    }
}
