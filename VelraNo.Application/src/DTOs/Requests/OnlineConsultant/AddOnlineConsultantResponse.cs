/*
 * The new consultation's id and its amount as a long.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

public class AddOnlineConsultantResponse
{
    public int ConsultantId { get; set; }
    public long Amount { get; set; }
}
