/*
 * Describes a new treatment period for one patient: optional contract, referral reason and disease
 * links, free-text clinical fields, and two session lists, one of sessions with dates and one of
 * sessions still without a time.
 */
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class AddTreatmentPeriodDto
{
    public int? InsuranceContractId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int? DiseaseId { get; set; }
    public int PatientId { get; set; }
    public string Title { get; set; }
    public TreatmentGrade? PeriodontiumStatus { get; set; }
    public OcclusionType? OcclusionStatus { get; set; }
    public string DiseaseHistoryAndMedication { get; set; }
    public string PhysicalExamination { get; set; }
    public string MedicalDiagnosis { get; set; }
    public List<TreatmentPeriodTimesDto> TreatmentPeriodTimes { get; set; }
    public List<TreatmentPeriodTempTimeDto> TreatmentPeriodTempTimes { get; set; }
}
