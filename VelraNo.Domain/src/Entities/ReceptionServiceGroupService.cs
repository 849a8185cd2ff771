/*
 * A join row linking one ReceptionServiceGroup to one ServiceDetail. GroupId is bound to the Group
 * navigation by its string name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ReceptionServiceGroupService : BaseEntity
{
    [ForeignKey("Group")]
    public int GroupId { get; set; }
    public int ServiceDetailId { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
    public ReceptionServiceGroup Group { get; set; }
}
