/*
 * Short id, code and value projection of a service result for select lists.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceResult;

public class GetServiceResultSelectListDto
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Value { get; set; }
}
