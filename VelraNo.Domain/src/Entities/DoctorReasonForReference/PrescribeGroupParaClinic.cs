using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.DoctorReasonForReference;

/// <summary>
/// Links a paraclinic item to a doctor and, optionally, to a reason for reference and a prescribe
/// group. The item can come from the Tamin repository, the Salamat repository or both.
/// </summary>
public class PrescribeGroupParaClinic : BaseEntity
{
    [ForeignKey(nameof(ReasonForReference))]
    public int? ReasonForReferenceId { get; set; }

    [ForeignKey(nameof(PrescribeGroup))]
    public int? PrescribeGroupId { get; set; }

    /// <summary>
    /// The Tamin and Salamat keys are independent and nullable; nothing here requires exactly one
    /// of them to be set.
    /// </summary>
    [ForeignKey(nameof(TaminParaClinics))]
    public int? TaminParaClinicRepoId { get; set; }

    [ForeignKey(nameof(SalamatParaClinics))]
    public int? SalamatParaClinicRepoId { get; set; }

    public int DoctorId { get; set; }

    public ReasonForReference ReasonForReference { get; set; }
    public PrescribeGroup PrescribeGroup { get; set; }
    public TaminParaClinicRepository? TaminParaClinics { get; set; }
    public SalamatParaClinicRepository? SalamatParaClinics { get; set; }
    public Doctor Doctor { get; set; }
}
