/*
 * A center user with a full name and the int ids of its user types.
 */
namespace VelraNo.Application.DTOs.Responses.User;

public class CenterUsersResponse
{
    public int Id { get; set; }
    public string FullName { get; set; }
    public List<int> UserTypes { get; set; }
}
