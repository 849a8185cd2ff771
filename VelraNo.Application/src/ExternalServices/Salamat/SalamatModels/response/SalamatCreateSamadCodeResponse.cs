/*
 * Reply returning the newly created samad code as text.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateSamadCodeResponse
{
    public string samadCode { get; set; }
}
