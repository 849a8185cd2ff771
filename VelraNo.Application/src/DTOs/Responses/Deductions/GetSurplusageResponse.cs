/*
 * Carries a surplusage's id and name; unlike deductions, it has no type.
 */
namespace VelraNo.Application.DTOs.Responses.Deductions;

public class GetSurplusageResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
