/*
 * Entity that groups PrescribeGroupDrug and PrescribeGroupParaClinic entries under a name, owned
 * by one doctor through DoctorId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Domain;
public class PrescribeGroup : BaseEntity
{

    [MaxLength(100)]
    public string Name { get; set; }
    public int DoctorId { get; set; }


    public Doctor Doctor { get; set; }
    /// <summary>
    /// These collections have no initializer, so they stay null until assigned or loaded.
    /// </summary>
    public ICollection<PrescribeGroupDrug> Drugs { get; set; }
    public ICollection<PrescribeGroupParaClinic> ParaClinics { get; set; }
}
