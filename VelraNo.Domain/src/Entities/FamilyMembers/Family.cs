/*
 * Links two users as parent and member, with the member's relation type and a
 * supplementary-insurance flag.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities.FamilyMembers;

public class Family : BaseEntity
{
    public int ParentId { get; set; }
    public int MemberId { get; set; }

    public AppEnums.FamilyMemberType MemberType { get; set; }

    public bool HasSupplementInsurance { get; set; }
    public User Parent { get; set; }

    public User Member { get; set; }
}
