/*
 * Records a doctor's favorite paraclinic item, which may point to a TaminParaClinicRepository row,
 * a SalamatParaClinicRepository row, both or neither, since each key is nullable.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.DoctorFavorites;

public class DoctorFavoriteParaClinic : BaseEntity
{
    public int DoctorId { get; set; }

    /// <summary>
    /// ForeignKey names the navigation, so EF Core pairs this key with TaminParaClinics instead of
    /// inferring the pairing by convention.
    /// </summary>
    [ForeignKey(nameof(TaminParaClinics))]
    public int? TaminParaClinicRepoId { get; set; }

    [ForeignKey(nameof(SalamatParaClinics))]
    public int? SalamatParaClinicRepoId { get; set; }

    public Doctor Doctor { get; set; }
    public TaminParaClinicRepository? TaminParaClinics { get; set; }
    public SalamatParaClinicRepository? SalamatParaClinics { get; set; }
}
