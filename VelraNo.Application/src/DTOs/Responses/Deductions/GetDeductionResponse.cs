/*
 * Carries a deduction's id, name and DeductionType.
 */
namespace VelraNo.Application.DTOs.Responses.Deductions;

public class GetDeductionResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public DeductionType Type { get; set; }
}
