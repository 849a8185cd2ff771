/*
 * Ids of consultations to close; the list itself may be null.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

public class CloseConsultantDto
{
    public List<int>? Ids { get; set; }
}
