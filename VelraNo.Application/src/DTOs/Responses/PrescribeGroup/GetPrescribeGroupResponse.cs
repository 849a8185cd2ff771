/*
 * Carries a prescribe group's id and name.
 */
namespace VelraNo.Application.DTOs.Responses.PrescribeGroup;

public class GetPrescribeGroupResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
