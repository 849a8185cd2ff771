/*
 * Declares no members, so it carries no request data.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

public class PayOnlineConsultantDto
{
}
