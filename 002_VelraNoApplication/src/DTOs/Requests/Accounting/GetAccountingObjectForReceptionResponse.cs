namespace VelraNo.Application.DTOs.Requests.Accounting;

public class GetAccountingObjectForReceptionResponse
{
    public string PatientAcc { get; set; }
    public string InsuranceAcc { get; set; }
    public string SupplementInsuranceAcc { get; set; }
    public string BanksAcc { get; set; }
    public string DoctorAcc { get; set; }
    public string AssistantAcc { get; set; }
    public string SecretaryAcc { get; set; }
}
