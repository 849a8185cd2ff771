using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Secretary;

/// <summary>
/// A staff member (secretary, assistant or employee) of the current center: the user's own fields,
/// and those of its link in the center where the list query reads them.
/// </summary>
public class SecretaryListResponse
{
    public int Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string UserName { get; set; }
    public string NationalCode { get; set; }
    public string Mobile { get; set; }
    public string PhoneNumber { get; set; }
    public string Email { get; set; }
    public Gender? Gender { get; set; }
    public DateTime? BirthDate { get; set; }
    public string FatherName { get; set; }
    public bool IsActive { get; set; }
    public bool IsDelete { get; set; }
    public int? CustomId { get; set; }
    public int? DefaultRoomId { get; set; }
    public bool WithoutLogin { get; set; }
    public int ServiceDeliveryDurationInMinutes { get; set; }
}
