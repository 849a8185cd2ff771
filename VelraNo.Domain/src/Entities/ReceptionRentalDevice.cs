/*
 * Records a device rented out under a reception: price, rental period, discount, how the charge is
 * computed, and the details of who received it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class ReceptionRentalDevice : BaseEntity
{
    public int ReceptionId { get; set; }
    /// <summary>
    /// DeviceId is the key of the RentalDevice navigation, which points to a ServiceDevice. The
    /// navigation is named by string rather than by nameof.
    /// </summary>
    [ForeignKey("RentalDevice")]
    public int DeviceId { get; set; }
    public long Price { get; set; }
    public int RentalPeriod { get; set; }
    public long Discount { get; set; }
    public RentalDeviceCalculationType CalculationType { get; set; }
    [MaxLength(50)]
    public string RecipientName { get; set; }
    /// <summary>
    /// Setting minimum and maximum length to the same value makes validation accept exactly 10
    /// characters. The mobile below requires exactly 11.
    /// </summary>
    [StringLength(10, MinimumLength = 10)]
    public string RecipientNationalCode { get; set; }
    [StringLength(11, MinimumLength = 11)]
    public string RecipientMobile { get; set; }
    [MaxLength(300)]
    public string Description { get; set; }
    [MaxLength(150)]
    public string IdentityDocument { get; set; }

    //Relationships
    public Reception Reception { get; set; }
    public ServiceDevice RentalDevice { get; set; }
}
