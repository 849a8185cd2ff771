namespace VelraNo.Application.DTOs.Requests.User;

public class UserForCreateDto
{
    public string? NationalCode { get; set; }
    public string Mobile { get; set; }
    public string? Email { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public string UserName { get; set; }
    public string PhoneNumber { get; set; }
    public DateTime? BirthDate { get; set; }
    public bool UserType { get; set; }
    public string? Password { get; set; }
    public string? FatherName { get; set; }
    public int Gender { get; set; }
    public string? Picture { get; set; }
    public string FingerPrintDataBytes { get; set; }
    public string FingerPrintImageBytes { get; set; }
}
