/*
 * Links a doctor to a favorite drug row of SalamatDrugsRepository; the drug key is nullable.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.DoctorFavorites;

public class DoctorFavoriteDrug : BaseEntity
{
    public int DoctorId { get; set; }

    [ForeignKey(nameof(SalamatDrugs))]
    public int? SalamatDrugRepoId { get; set; }
    public Doctor Doctor { get; set; }
    public SalamatDrugsRepository? SalamatDrugs { get; set; }
}
