/*
 * Join entity linking one classification to one service group, with each foreign key tied by name
 * to its navigation.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailGroupClassification : BaseEntity
{
    [ForeignKey(nameof(Classification))]
    public int ClassificationId { get; set; }
    [ForeignKey(nameof(ServiceDetailGroup))]
    public int ServiceDetailGroupId { get; set; }
    public ServiceDetailClassification? Classification { get; set; }
    public ServiceDetailGroup? ServiceDetailGroup { get; set; }
}
