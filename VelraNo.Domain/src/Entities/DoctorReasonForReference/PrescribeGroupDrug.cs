/*
 * Links a SalamatDrugsRepository drug to a doctor and, optionally, to a reason for reference and a
 * prescribe group; only DoctorId is non-nullable.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.DoctorReasonForReference;

public class PrescribeGroupDrug : BaseEntity
{
    [ForeignKey(nameof(SalamatDrugs))]
    public int? SalamatDrugRepoId { get; set; }

    [ForeignKey(nameof(ReasonForReference))]
    public int? ReasonForReferenceId { get; set; }

    [ForeignKey(nameof(PrescribeGroup))]
    public int? PrescribeGroupId { get; set; }

    public int DoctorId { get; set; }

    /// <summary>
    /// ReasonForReferenceId and PrescribeGroupId are nullable, so these navigations can hold null
    /// when their keys are unset.
    /// </summary>
    public ReasonForReference ReasonForReference { get; set; }
    public SalamatDrugsRepository? SalamatDrugs { get; set; }
    public Doctor Doctor { get; set; }
    public PrescribeGroup PrescribeGroup { get; set; }
}
