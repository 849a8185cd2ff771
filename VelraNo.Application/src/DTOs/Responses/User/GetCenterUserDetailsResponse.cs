/*
 * Full details of one center user: personal fields, the user type as id and text, nullable
 * per-role ids for admin, doctor, assistant and secretary, the department and executing center
 * names, and the clinics as AssistantCenterResponse rows.
 */
using VelraNo.Application.DTOs.Responses.Assitant;

namespace VelraNo.Application.DTOs.Responses.User;

public class GetCenterUserDetailsResponse
{
    public int UserId { get; set; }
    public string FullName { get; set; }
    public int UserTypeId { get; set; }
    public string UserType { get; set; }
    public DateTime? BirthDate { get; set; }
    public string? Comment { get; set; }
    public string? Email { get; set; }
    public string? FatherName { get; set; }
    /// <summary>
    /// Gender is held as text here, not as the enum.
    /// </summary>
    public string Gender { get; set; }
    public string Mobile { get; set; }
    public string? NationalCode { get; set; }
    public string? Picture { get; set; }
    public string UserName { get; set; }
    public string? WebSite { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsDeleted { get; set; }
    public bool WithoutLogin { get; set; }
    public int? AdminId { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public int? SecretaryId { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public bool IsActive { get; set; }
    public string DepartmentName { get; set; }
    public string ExecCenterName { get; set; }
    public bool IsNurse { get; set; }
    /// <summary>
    /// UserTypes is a single bool here, unlike the lists of types in other user responses.
    /// </summary>
    public bool UserTypes { get; set; }
    public List<AssistantCenterResponse> Clinics { get; set; }
}
