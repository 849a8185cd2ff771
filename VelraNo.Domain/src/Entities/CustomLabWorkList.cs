/*
 * Defines a named, center-scoped list of service details; each CustomWorkListService row joins one
 * ServiceDetail to a list and carries its Order.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class CustomLabWorkList : BaseCenterEntity
{
    [MaxLength(500)]
    public string Name { get; set; }
    public ICollection<CustomWorkListService> ServiceDetails { get; set; }
}

public class CustomWorkListService : BaseEntity
{
    public int ServiceDetailId { get; set; }
    /// <summary>
    /// Needed because CustomWorkListId does not match the CustomLabWorkList navigation name, so
    /// convention would not infer it as the key.
    /// </summary>
    [ForeignKey(nameof(CustomLabWorkList))]
    public int CustomWorkListId { get; set; }
    public int Order { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
    public CustomLabWorkList CustomLabWorkList { get; set; }

}
