/*
 * Holds the add fields plus the Id of the existing entry.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class UpdateMaterialInsuranceAmountDto : AddMaterialInsuranceAmountDto
{
    public int Id { get; set; }
}
