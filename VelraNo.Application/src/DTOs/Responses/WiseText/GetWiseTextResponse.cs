/*
 * Carries a text record (id, text, creation date, deleted flag) together with accounting codes, a
 * budgeting type, four Fake amounts and two footer settings held as strings.
 */
namespace VelraNo.Application.DTOs.Responses.WiseText;

public class GetWiseTextResponse
{
    public int SubsidiaryAccountId { get; set; }
    public int SubsidiaryAccountRecipientAndPayerCenterId { get; set; }
    public string AccountingSersiveProviderCode { get; set; }
    public string AccountingSersiveProviderIsNotSubscribedCode { get; set; }
    public int CenterBudgetingTypeId { get; set; }
    public string CenterBudgetingType { get; set; }
    /// <summary>
    /// The four Fake amounts are longs, so they hold whole values only.
    /// </summary>
    public long FakeFeesAmount { get; set; }
    public long FakeDoctorShareAmount { get; set; }
    public long FakeDoctorTaxAmount { get; set; }
    public long FakeCenterCalculateAmount { get; set; }
    public string Detail { get; set; }
    public int Id { get; set; }
    public string Text { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string DynamicReportSettingFooters { get; set; }
    public string DynamicReportSettingDataFooterTypes { get; set; }
}
