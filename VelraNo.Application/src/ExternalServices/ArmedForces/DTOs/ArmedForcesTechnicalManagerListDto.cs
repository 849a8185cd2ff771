/*
 * Shapes a technical-manager lookup whose request carries no fields and whose response gives one
 * manager's identity, specialty, section and degree.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesTechnicalManagerListDto
{
    public class Request
    {
    }

    public class Response
    {
        public string NomedicalSystem { get; set; }
        public string Name { get; set; }
        public string Family { get; set; }
        public string Specialty { get; set; }
        public string Section { get; set; }
        public string UniversityDegree { get; set; }
        public string MedicalSystemType { get; set; }
    }
}
