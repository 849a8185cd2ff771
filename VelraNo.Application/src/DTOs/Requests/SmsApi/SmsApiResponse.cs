/*
 * Envelope for SMS API replies holding a message, errors and a status code; the generic form adds
 * a typed Data payload.
 */
namespace VelraNo.Application.DTOs.Requests.SmsApi;

public class SmsApiResponse<TData>
{
    public string Message { get; set; }

    public string[] Errors { get; set; }

    public int StatusCode { get; set; }

    public TData Data { get; set; }
}

public class SmsApiResponse
{
    public string Message { get; set; }

    public string[] Errors { get; set; }

    public int StatusCode { get; set; }
}
