/*
 * Lookup parameters for material insurance amounts: center, material, insurance and document date,
 * with optional warehouse and custom id.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class GetMaterialInsuranceAmountDto
{
    public int CenterId { get; set; }
    public int MaterialId { get; set; }
    public int InsuranceId { get; set; }
    public DateTime DocumentDate { get; set; }
    /// <summary>
    /// Both arrays have no initializer, so they stay null when not sent.
    /// </summary>
    public int[] InsuranceIds { get; set; }
    public int[] SupplementInsuranceIds { get; set; }
    public string Name { get; set; }
    public int? WareHouseId { get; set; }
    public int? CustomId { get; set; }
    public int Id { get; set; }
}
