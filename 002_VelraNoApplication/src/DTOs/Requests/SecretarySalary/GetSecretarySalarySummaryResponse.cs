namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class GetSecretarySalarySummaryResponse
{
    public string List { get; set; }

    public class Detail
    {
        public int SecretaryId { get; set; }
        public string SecretaryFullName { get; set; }
    }
}
