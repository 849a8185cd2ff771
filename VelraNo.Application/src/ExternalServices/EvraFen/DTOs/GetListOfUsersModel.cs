
/*
 * Holds a nested positional Response record carrying a user's integer Uid, full name and username.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public class GetListOfUsersModel
{
    public record Response(int Uid, string FullName, string Username);
}
