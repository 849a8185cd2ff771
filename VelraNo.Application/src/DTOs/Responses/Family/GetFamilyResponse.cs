/*
 * Carries a parent's ids and name together with the family members listed under that parent, each
 * shaped as a FamilyMemberResponse.
 */
namespace VelraNo.Application.DTOs.Responses.Family;

public class GetFamilyResponse
{
    public int ParentId { get; set; }
    public int? ParentPatienId { get; set; }
    public int? ParentInsuranceId { get; set; }
    public string ParentFirstName { get; set; }
    public string ParentLastName { get; set; }
    public IEnumerable<FamilyMemberResponse> Members { get; set; }
}
