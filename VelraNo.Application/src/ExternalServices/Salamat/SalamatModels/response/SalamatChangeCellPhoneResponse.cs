/*
 * A result code and message, like SalamatApiResponse but without a payload.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatChangeCellPhoneResponse
{
    public int resCode { get; set; }
    public string resMessage { get; set; }
}
