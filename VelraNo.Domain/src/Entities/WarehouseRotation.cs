/*
 * A stock count held in one warehouse on a date by a recording user; its material lines compare
 * app counts with counted numbers, and the totals are summed from them.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace VelraNo.Domain.Entities;
public class WarehouseRotation : BaseCenterEntity
{
    /// <summary>
    /// انبار
    /// </summary>
    public int WarehouseId { get; set; }
    /// <summary>
    /// شخص ثبت کننده
    /// </summary>
    public int UserId { get; set; }
    /// <summary>
    /// تاریخ برگزاری انبارگردانی
    /// </summary>
    public DateTime Date { get; set; }
    /// <summary>
    /// شرح توضیحات
    /// </summary>
    [MaxLength(1000)]
    public string? Description { get; set; }

    public Warehouse Warehouse { get; set; }
    public User User { get; set; }
    /// <summary>
    /// Computed on each read: for lines counted 8 against 10 in the app and 5 against 3,
    /// DeductionCount is 2 and AdditionCount is 2.
    /// </summary>
    public decimal DeductionCount => Materials.Sum(x => x.DeductionCount);

    public decimal AdditionCount => Materials.Sum(x => x.AdditionCount);
    /// <summary>
    /// Starts as an empty list, so both totals are 0 before any line is added.
    /// </summary>
    public List<WarehouseRotationMaterial> Materials { get; set; } = new List<WarehouseRotationMaterial>();
}
