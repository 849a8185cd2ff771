namespace VelraNo.Application.DTOs.Requests.User;

public class UserForEditDto
{
    public int Id { get; set; }
    public string? Picture { get; set; }
    public int PatientId { get; set; }
    public string UserName { get; set; }
    public string? NationalCode { get; set; }
    public string FingerPrintDataBytes { get; set; }
    public string FingerPrintImageBytes { get; set; }
    public bool UserType { get; set; }
}
