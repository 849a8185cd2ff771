/*
 * Declares no members, so a request body of this type carries no data.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class RemoveAdminDto
{
}
