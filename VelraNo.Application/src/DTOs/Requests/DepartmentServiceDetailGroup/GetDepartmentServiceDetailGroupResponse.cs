/*
 * Holds an Id and Name with the ServiceDetailGroupId it refers to.
 */
namespace VelraNo.Application.DTOs.Requests.DepartmentServiceDetailGroup;
public class GetDepartmentServiceDetailGroupResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int ServiceDetailGroupId { get; set; }
}
