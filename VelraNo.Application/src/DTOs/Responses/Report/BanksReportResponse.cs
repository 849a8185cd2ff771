using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// The banks report: a page of payments, all payments for printing, and the per-bank summaries in
/// ExtraData.
/// </summary>
public class BanksReportResponse
{
    public PagedList<PaymentsListResponse> Data { get; set; }
    public List<PaymentsListResponse> DataForPrint { get; set; }
    public object ExtraData { get; set; }

    public class PaymentsListResponse
    {
        public int Id { get; set; }
        public int ReceptionId { get; set; }
        public int? BankId { get; set; }
        public string BankName { get; set; }
        public long Amount { get; set; }
        public DateTime PayDate { get; set; }
        public bool PaidFromPatientAccount { get; set; }
        public string TrackingCode { get; set; }
    }
}

/// <summary>
/// One row of the banks report's Excel export.
/// </summary>
public class GetBankReportExportToExcel
{
    [Display(Name = "شماره پذیرش")] public int ReceptionId { get; set; }
    [Display(Name = "بانک")] public string BankName { get; set; }
    [Display(Name = "مبلغ")] public long Amount { get; set; }
    [Display(Name = "تاریخ پرداخت")] public DateTime PayDate { get; set; }
    [Display(Name = "کد پیگیری")] public string TrackingCode { get; set; }
}
