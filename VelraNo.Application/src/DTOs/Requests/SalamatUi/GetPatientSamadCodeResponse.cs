/*
 * Returns a SamadCode together with its reference SamadCode, both as strings.
 */
namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class GetPatientSamadCodeResponse
{
    public string SamadCode { get; set; }
    public string ReferenceSamadCode { get; set; }
}
