/*
 * A named, center-scoped deduction of one DeductionType, referenced by the DoctorDeduction rows
 * that apply it to doctors.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class Deduction: BaseCenterEntity
{
    public DeductionType Type { get; set; }
    
    [Required]
    [MaxLength(100)]
    public string Name { get; set; }
    public ICollection<DoctorDeduction> DoctorDeductions { get; set; }
}
