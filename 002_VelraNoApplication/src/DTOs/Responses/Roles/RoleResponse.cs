namespace VelraNo.Application.DTOs.Responses.Roles;

public class RoleResponse
{
}
