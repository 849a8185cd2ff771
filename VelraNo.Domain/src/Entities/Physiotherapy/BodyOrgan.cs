/*
 * Stores a named body organ that forms a tree through ParentId, Parent and Childs, and links it to
 * treatment-period and done-service records through join collections.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class BodyOrgan : BaseCenterEntity
{
    [MaxLength(100)]
    public string Name { get; set; }

    /// <summary>
    /// A null value makes this organ a root of the tree.
    /// </summary>
    public int? ParentId { get; set; }
    public BodyOrgan? Parent { get; set; }
    public ICollection<BodyOrgan> Childs { get; set; }
    public ICollection<TreatmentPeriodTempService> TreatmentPeriodTempService { get; set; }
    public ICollection<TreatmentPeriodTimeService> TreatmentPeriodTimeServices { get; set; }
    public ICollection<TreatmentServiceBodyOrgan> TreatmentServiceBodyOrgans { get; set; }
    public ICollection<DoneServiceBodyOrgan> DoneServiceBodyOrgans { get; set; }
}
