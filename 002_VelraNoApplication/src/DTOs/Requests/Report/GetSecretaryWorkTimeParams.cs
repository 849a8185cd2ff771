namespace VelraNo.Application.DTOs.Requests.Report;

public class GetSecretaryWorkTimeParams
{
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public bool IsDelete { get; set; }
    public int CenterId { get; set; }
    public int SecretaryId { get; set; }
    public DateTime To { get; set; }
}
