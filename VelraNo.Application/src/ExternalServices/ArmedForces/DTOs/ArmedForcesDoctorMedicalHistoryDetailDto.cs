/*
 * Same request and row shape as ArmedForceMedicalHistoryDoctorDetailDto, listing one
 * prescription's lines by national number and prescription UUID.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesDoctorMedicalHistoryDetailDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? PrescriptionUuid { get; set; }
    }

    public class Response
    {
        public string? Code { get; set; }
        public string? FullName { get; set; }
        /// <summary>
        /// Count and PresentedCount are int here, so they read 0 when never set, unlike the string
        /// versions in ArmedForceMedicalHistoryDoctorDetailDto.
        /// </summary>
        public int Count { get; set; }
        public string? Consumption { get; set; }
        public string? ConsumptionInstruction { get; set; }
        public string? Description { get; set; }
        public bool Emergency { get; set; }
        public int PresentedCount { get; set; }
        public string? CreationDate { get; set; }
    }
}
