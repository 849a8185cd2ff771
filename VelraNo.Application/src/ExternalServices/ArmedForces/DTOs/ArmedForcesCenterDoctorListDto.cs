/*
 * Request has no members. Each Response row names a doctor with specialty, section, degree and
 * system identifiers.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesCenterDoctorListDto
{
    public class Request
    {
    }
    public class Response
    {
        /// <summary>
        /// NomedicalSystem and MedicalSystemType fill the matching fields of
        /// ArmedForcesCreateAppointmentDto.Request.
        /// </summary>
        public string? NomedicalSystem { get; set; }
        public string? Name { get; set; }
        public string? Family { get; set; }
        public string? Specialty { get; set; }
        public string? Section { get; set; }
        public string? UniversityDegree { get; set; }
        public string? MedicalSystemType { get; set; }
    }
}
