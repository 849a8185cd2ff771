/*
 * Carries a deduction's id, name and type for a select list.
 */
namespace VelraNo.Application.DTOs.Responses.Deductions;

public class GetDeductionSelectListResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public DeductionType Type { get; set; }
}
