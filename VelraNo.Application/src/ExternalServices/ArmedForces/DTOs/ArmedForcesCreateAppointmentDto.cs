/*
 * Request books an appointment from a patient's national number and mobile, plus the doctor's
 * NoMedicalSystem and MedicalSystemType. Response describes the doctor and carries a ReferingCode.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesCreateAppointmentDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? Mobile { get; set; }
        public string? NoMedicalSystem { get; set; }
        public string? MedicalSystemType { get; set; }
    }

    public class Response
    {
        /// <summary>
        /// ReferingCode has the same name as the field ArmedForcesDeleteAppointmentDto.Request
        /// sends.
        /// </summary>
        public string? ReferingCode { get; set; }
        public string? AcademicDiscipline { get; set; }
        public string? Grade { get; set; }
        public string? UniversityDegree { get; set; }
        public string? Doctor { get; set; }
        public string? NomedicalSystem { get; set; }
        public string? MedicalSystemType { get; set; }
    }
}
