/*
 * Response for one role group: its id, name and the roles it contains.
 */
using VelraNo.Application.DTOs.Responses.Roles;


namespace VelraNo.Application.DTOs.Requests.RoleGroups;

public class GetRoleGroupByIdResponse
{
    public int Id { get; set; }

    public string Name { get; set; }

    public List<RoleResponse> Roles { get; set; }
}
