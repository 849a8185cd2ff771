namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One reception row of the reception report's Excel export.
/// </summary>
public class ExportReceptionReportModel
{
    [Display(Name = "شماره پذیرش")] public int Id { get; set; }
    [Display(Name = "تاریخ پذیرش")] public DateTime ReceptionDate { get; set; }
    [Display(Name = "بیمار")] public string PatientFullName { get; set; }
    [Display(Name = "مبلغ خدمات")] public long ServicesCost { get; set; }
    [Display(Name = "سهم بیمه")] public long InsuranceShare { get; set; }
    [Display(Name = "سهم بیمار")] public long PatientShare { get; set; }
    [Display(Name = "قابل پرداخت")] public long PayAble { get; set; }
    [Display(Name = "پرداختی")] public long Paid { get; set; }
}

/// <summary>
/// The reception report's other Excel export, with the same columns.
/// </summary>
public class ReceptionReportExportResponse : ExportReceptionReportModel
{
}

/// <summary>
/// One done-service row of the done-services report's Excel export.
/// </summary>
public class ExportReceptionDoneServicesModel
{
    [Display(Name = "شماره پذیرش")] public int ReceptionId { get; set; }
    [Display(Name = "تاریخ پذیرش")] public DateTime ReceptionReceptionDate { get; set; }
    [Display(Name = "خدمت")] public string CenterServiceDetailServiceDetailTitle { get; set; }
    [Display(Name = "تعداد")] public int Count { get; set; }
    [Display(Name = "مبلغ خدمت")] public long ServiceCost { get; set; }
    [Display(Name = "سهم بیمه")] public long InsuranceShareAmount { get; set; }
    [Display(Name = "سهم بیمار")] public long PatientShare { get; set; }
}

/// <summary>
/// One used-material row of the used-materials report's Excel export.
/// </summary>
public class ExportUsedMaterialReportModel
{
    [Display(Name = "شماره پذیرش")] public int ReceptionId { get; set; }
    [Display(Name = "ماده مصرفی")] public string MaterialName { get; set; }
    [Display(Name = "تعداد")] public decimal Count { get; set; }
    [Display(Name = "مبلغ")] public long MaterialCost { get; set; }
    [Display(Name = "بیمار")] public string PatientFullName { get; set; }
    [Display(Name = "تاریخ")] public DateTime CreateDate { get; set; }
}

/// <summary>
/// One department row of the departments' financial report's Excel export.
/// </summary>
public class GetFinancialReportByDepartmentsExportResponse
{
    [Display(Name = "بخش")] public string DepartmentName { get; set; }
    [Display(Name = "تخفیف")] public long Discount { get; set; }
    [Display(Name = "سهم بیمه")] public long InsuranceAmount { get; set; }
    [Display(Name = "سهم بیمه تکمیلی")] public long SupplementInsuranceAmount { get; set; }
    [Display(Name = "دریافتی")] public long Received { get; set; }
}
