/*
 * Carries a parent id and the set of family member entries to update under it.
 */
using VelraNo.Application.DTOs.Responses.Family;

namespace VelraNo.Application.DTOs.Requests.Family;

public class UpdateFamilyMemberDto
{
    public int ParentId { get; set; }
    public IEnumerable<FamilyMemberResponse> Members { get; set; }
}
