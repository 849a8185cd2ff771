
namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One reception of the doctor's delivered-services report.
/// </summary>
public record DoctorDeliveredServicesReportDetails
{
    public DoctorDeliveredServicesReportDetails(global::VelraNo.Domain.Entities.Reception reception)
    {
        ReceptionId = reception.Id;
        ReceptionDate = reception.ReceptionDate;
        PatientId = reception.PatientId;
        ServicesCost = reception.ServicesCost;
        Paid = reception.Paid;
    }

    [Display(Name = "شماره پذیرش")] public int ReceptionId { get; init; }
    [Display(Name = "تاریخ پذیرش")] public DateTime ReceptionDate { get; init; }
    [Display(Name = "شناسه بیمار")] public int PatientId { get; init; }
    [Display(Name = "مبلغ خدمات")] public long ServicesCost { get; init; }
    [Display(Name = "پرداختی")] public long Paid { get; init; }
}

/// <summary>
/// One reception of the assistant's delivered-services report.
/// </summary>
public record AssistantDeliveredServicesReportDetails : DoctorDeliveredServicesReportDetails
{
    public AssistantDeliveredServicesReportDetails(global::VelraNo.Domain.Entities.Reception reception) : base(reception)
    {
    }
}

/// <summary>
/// One reception of a doctor's reception summary; equal receptions count once.
/// </summary>
public record DoctorReceptionSummaryReportDetails
{
    public DoctorReceptionSummaryReportDetails(global::VelraNo.Domain.Entities.Reception reception)
    {
        ReceptionId = reception.Id;
        ReceptionDate = reception.ReceptionDate;
        PatientId = reception.PatientId;
        PayAble = reception.PayAble;
        Paid = reception.Paid;
    }

    [Display(Name = "شماره پذیرش")] public int ReceptionId { get; init; }
    [Display(Name = "تاریخ پذیرش")] public DateTime ReceptionDate { get; init; }
    [Display(Name = "شناسه بیمار")] public int PatientId { get; init; }
    [Display(Name = "قابل پرداخت")] public long PayAble { get; init; }
    [Display(Name = "پرداختی")] public long Paid { get; init; }

    /// <summary>
    /// For the rows of the doctors' summary, which stand for a doctor rather than one reception.
    /// </summary>
    protected DoctorReceptionSummaryReportDetails()
    {
    }
}

/// <summary>
/// One reception of an assistant's reception summary; equal receptions count once.
/// </summary>
public record AssistantReceptionSummaryReportDetailsResponse : DoctorReceptionSummaryReportDetails
{
    public AssistantReceptionSummaryReportDetailsResponse(global::VelraNo.Domain.Entities.Reception reception) : base(reception)
    {
    }
}
