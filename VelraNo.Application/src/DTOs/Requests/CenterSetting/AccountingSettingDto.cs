namespace VelraNo.Application.DTOs.Requests.CenterSetting;

/// <summary>
/// The accounting part of a center's settings, as the AccountingSetting of the center setting holds it.
/// </summary>
public class AccountingSettingDto
{
    public bool CalculateEmployeeFee { get; set; }
    [MaxLength(200)]
    public string EconomyCode { get; set; }
    public bool AutoAddReceptionAccountDocument { get; set; }
    public bool AutoAddSaleFactorAccountDocument { get; set; }
    public bool AutoAddPurchaseFactorAccountDocument { get; set; }
    public bool AutoAddWareHouseReleaseAccountDocument { get; set; }
    public bool AutoAddWareHouseTransferAccountDocument { get; set; }
    public bool AutoAddReceptionDebtAccountDocument { get; set; }
    public bool AutoAddReceptionCredAccountDocument { get; set; }
    public bool AutoAddReceptionDebtSettlementAccountDocument { get; set; }
    public bool UseAccountingWareHouseSystem { get; set; }
}
