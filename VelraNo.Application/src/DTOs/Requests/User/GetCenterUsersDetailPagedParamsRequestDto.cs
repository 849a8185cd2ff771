/*
 * Paged query for center users: nullable page number and size, a free-text search, user type and
 * department filters, and lists of department and center ids.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class GetCenterUsersDetailPagedParamsRequestDto
{
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
    public object IsDeleted { get; set; }
    public string Parameter { get; set; }
    public int UserTypeId { get; set; }
    public int DepartmentId { get; set; }
    public bool UserTypeIds { get; set; }
    public string Text { get; set; }
    public List<int> ExecDepartmentIds { get; set; }
    public List<int> ExecCenterIds { get; set; }
}
