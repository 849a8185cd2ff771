namespace VelraNo.Application.DTOs.Requests.User;

public class UserForEditDto
{
    public int Id { get; set; }
    public string? Picture { get; set; }
    public int PatientId { get; set; }
    public string UserName { get; set; }
    public string? NationalCode { get; set; }
    public byte[] FingerPrintDataBytes { get; set; }
    public byte[] FingerPrintImageBytes { get; set; }
    public AppUserType? UserType { get; set; }
}
