/*
 * Holds one patient's treatment period: a title, the patient, an optional referral reason and
 * disease, free-text history, examination and diagnosis, the insurance contract, and collections
 * of reserved times, temporary times and log entries. The patient and insurance contract keys are
 * non-nullable, so each period needs both.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class TreatmentPeriod : BaseCenterEntity
{
    [MaxLength(200)]
    public string Title { get; set; }

    public Patient Patient { get; set; }
    public int PatientId { get; set; }

    public ReasonForReference ReasonForReference { get; set; }
    public int? ReasonForReferenceId { get; set; }

    public Disease Disease { get; set; }
    public int? DiseaseId { get; set; }

    /// <summary>
    /// Both clinical statuses are nullable enums, so either may stay unset.
    /// </summary>
    public TreatmentGrade? PeriodontiumStatus { get; set; }

    public OcclusionType? OcclusionStatus { get; set; }

    public string DiseaseHistoryAndMedication { get; set; }
    public string PhysicalExamination { get; set; }
    public string MedicalDiagnosis { get; set; }

    public InsuranceContract InsuranceContract { get; set; }
    public int InsuranceContractId { get; set; }
    public List<DoctorReserveTime> TreatmentPeriodTimes { get; set; }
    public ICollection<TreatmentPeriodTempTime> TreatmentPeriodTempTimes { get; set; }
    public ICollection<TreatmentPeriodLog> Logs { get; set; }
}
