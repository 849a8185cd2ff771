using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.DTOs.Requests.Accounting;

/// <summary>
/// The stored accounting objects of each party of a document, in the order the request named them.
/// </summary>
public class GetAccountingObjectForReceptionResponse
{
    public List<AccountingObject> PatientAcc { get; set; } = [];
    public List<AccountingObject> InsuranceAcc { get; set; } = [];
    public List<AccountingObject> SupplementInsuranceAcc { get; set; } = [];
    public List<AccountingObject> BanksAcc { get; set; } = [];
    public List<AccountingObject> DoctorAcc { get; set; } = [];
    public List<AccountingObject> AssistantAcc { get; set; } = [];
    public List<AccountingObject> SecretaryAcc { get; set; } = [];
}
