/*
 * Carries an expertise's id and title, its specialized modules keyed by SpecializedDoctorModules,
 * and an optional custom code.
 */
namespace VelraNo.Application.DTOs.Responses.Doctor;

public class GetDoctorExpertiseResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public Dictionary<SpecializedDoctorModules, string> SpecializedModules { get; set; }
    public int? CustomCodeId { get; set; }
    public string CustomCode { get; set; }
}
