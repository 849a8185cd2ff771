/*
 * Per kind of party (assistants, doctors, insurers, patients, supplementary insurers, banks,
 * administrative costs, secretaries), the ids to add reception accounting objects for. No
 * collection has an initializer, so each is null unless set.
 */
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.DTOs.Requests.Accounting;

public class AddReceptionAccountingObjectDto
{
    public ICollection<int> AssistantIds { get; set; }
    public ICollection<int> DoctorIds { get; set; }
    public ICollection<int> InsuranceIds { get; set; }
    public ICollection<int> PatientIds { get; set; }
    public ICollection<int> SupplementInsuranceIds { get; set; }
    public ICollection<int> Banks { get; set; }
    public ICollection<int> AdministrativeCosts { get; set; }
    public ICollection<int> SecretaryIds { get; set; }
}
