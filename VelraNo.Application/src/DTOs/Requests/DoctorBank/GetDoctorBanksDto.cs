/*
 * Holds a doctor's bank account for reading; AccountTypeName is not stored but recomputed from
 * AccountTypeId through GetDisplayName on every read.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.DoctorBank;
public class GetDoctorBanksDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string AccountNumber { get; set; }
    public string? Sheba { get; set; }
    public BankAccountType AccountTypeId { get; set; }
    public string AccountTypeName => AccountTypeId.GetDisplayName();
    public string Branch { get; set; }
    public bool IsOnlinePayment { get; set; }
    public bool ShowInReception { get; set; }
    public BankAccountClassification? AccountClassification { get; set; }
}
