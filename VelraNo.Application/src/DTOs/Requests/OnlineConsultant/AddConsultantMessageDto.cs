/*
 * A message in a consultation, with an uploaded file carried as an ASP.NET Core IFormFile.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

public class AddConsultantMessageDto
{
    public int OnlineConsultantId { get; set; }
    public Microsoft.AspNetCore.Http.IFormFile File { get; set; }
    public string Message { get; set; }
}
