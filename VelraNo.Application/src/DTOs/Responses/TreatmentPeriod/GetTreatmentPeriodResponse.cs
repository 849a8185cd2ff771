/*
 * Holds one treatment period for display, nesting booked times and draft times, each of which
 * lists services and each service its body organs; every list starts empty through a collection
 * expression, so an unfilled level reads as empty, not null.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.TreatmentPeriod;

/// <summary>
/// A treatment period with its booked times and its draft (temp) times, each with its doctor or
/// assistant, its services and their body organs.
/// </summary>
public class GetTreatmentPeriodResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int PatientId { get; set; }
    /// <summary>
    /// InsuranceContractId is required, while reason for reference and disease may be null.
    /// </summary>
    public int InsuranceContractId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int? DiseaseId { get; set; }
    public DateTime CreateDate { get; set; }
    public TreatmentGrade? PeriodontiumStatus { get; set; }
    public OcclusionType? OcclusionStatus { get; set; }
    public string DiseaseHistoryAndMedication { get; set; }
    public string PhysicalExamination { get; set; }
    public string MedicalDiagnosis { get; set; }
    public List<TimeDto> TreatmentPeriodTimes { get; set; } = [];
    public List<TempTimeDto> TreatmentPeriodTempTimes { get; set; } = [];

    /// <summary>
    /// A booked time has a Date and an optional Time.
    /// </summary>
    public class TimeDto
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan? Time { get; set; }
        public int? DoctorId { get; set; }
        public string DoctorFullName { get; set; }
        public int? AssistantId { get; set; }
        public string AssistantFullName { get; set; }
        public List<ServiceDto> Services { get; set; } = [];
    }

    /// <summary>
    /// A draft time has no date; it carries a Number and a Comment instead.
    /// </summary>
    public class TempTimeDto
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public string Comment { get; set; }
        public int? DoctorId { get; set; }
        public string DoctorFullName { get; set; }
        public int? AssistantId { get; set; }
        public string AssistantFullName { get; set; }
        public List<ServiceDto> Services { get; set; } = [];
    }

    /// <summary>
    /// ServiceCost is nullable; CenterServiceDetailId links the service to the center's service
    /// detail.
    /// </summary>
    public class ServiceDto
    {
        public int Id { get; set; }
        public int CenterServiceDetailId { get; set; }
        public string ServiceTitle { get; set; }
        public long? ServiceCost { get; set; }
        public List<BodyOrganDto> BodyOrgans { get; set; } = [];
    }

    /// <summary>
    /// A body organ by id and name.
    /// </summary>
    public class BodyOrganDto
    {
        public int BodyOrganId { get; set; }
        public string BodyOrganName { get; set; }
    }
}
