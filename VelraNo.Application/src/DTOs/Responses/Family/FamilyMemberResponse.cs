using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Family;

public class FamilyMemberResponse
{
	public int Id { get; set; }
	/// <summary>
	/// The member's user id, read when a family is saved.
	/// </summary>
	public int MemberId { get; set; }
	public int? PatientId { get; set; }
	public string FirstName { get; set; }
	public string LastName { get; set; }
	public bool HasSupplementInsurance { get; set; }
	public FamilyMemberType MemberType { get; set; }
	/// <summary>
	/// Set separately from MemberType and not derived from it here.
	/// </summary>
	public string MemberTypeName { get; set; }
}
