/*
 * A doctor's note, up to 200 characters, about an interference between two SalamatDrugsRepository
 * entries. SalamatDrugRepositoryId and SalamatDrugInterferenceId each point to one entry, and both
 * ids are nullable.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class DrugInterference : BaseEntity
{
    public int? SalamatDrugRepositoryId { get; set; }
    public int? SalamatDrugInterferenceId { get; set; }
    [MaxLength(200)]
    public string Description { get; set; } = default!;
    public int DoctorId { get; set; }

    public virtual Doctor Doctor { get; set; } = default!;
    public virtual SalamatDrugsRepository SalamatDrugInterference { get; set; } = default!;
    public virtual SalamatDrugsRepository SalamatDrugRepository { get; set; } = default!;
}
