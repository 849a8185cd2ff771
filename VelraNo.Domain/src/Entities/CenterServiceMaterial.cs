/*
 * Says how many units of one MaterialInsuranceAmount a CenterServiceDetail uses, each link an id
 * with a ForeignKey attribute naming its virtual navigation property.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Domain.Entities;

public class CenterServiceMaterial : BaseEntity
{
    [ForeignKey("CenterServiceDetail")]
    public int CenterServiceDetailId { get; set; }

    [ForeignKey("MaterialInsuranceAmount")]
    public int MaterialInsuranceAmountId { get; set; }
    public int Count { get; set; }
    public virtual CenterServiceDetail CenterServiceDetail { get; set; }
    public virtual MaterialInsuranceAmount MaterialInsuranceAmount { get; set; }
}
