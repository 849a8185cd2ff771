/*
 * Wraps a Data payload of type TResponse together with a message, an array of error texts and a
 * numeric status code.
 */
namespace VelraNo.Application.ExternalServices.TaxService;

public class BaseTaxApiResponse<TResponse>
{
    public string Message { get; set; }
    public string[] Errors { get; set; }
    public int StatusCode { get; set; }
    public TResponse Data { get; set; }
}
