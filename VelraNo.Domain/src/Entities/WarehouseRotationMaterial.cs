using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;
public class WarehouseRotationMaterial : BaseEntity
{
    public int MaterialId { get; set; }
    /// <summary>
    /// تعداد موجودی در برنامه
    /// </summary>
    public decimal CountInApp { get; set; }

    /// <summary>
    /// تعداد شمارش شده در خارج از برنامه
    /// </summary>
    public int CountedNumber { get; set; }

    /// <summary>
    /// CountedNumber is an int compared with a decimal. If CountInApp is 10.5 and 10 are counted,
    /// HasDeductions is true and DeductionCount is 0.5.
    /// </summary>
    public bool HasDeductions => CountedNumber < CountInApp;
    public bool HasAdditions => CountedNumber > CountInApp;
    public bool CountIsCorrect => CountInApp == CountedNumber;

    /// <summary>
    /// Never negative. At most one of DeductionCount and AdditionCount is nonzero, and both are 0
    /// when the counts match.
    /// </summary>
    public decimal DeductionCount => HasDeductions ? CountInApp - CountedNumber : 0;

    public decimal AdditionCount => HasAdditions ? CountedNumber - CountInApp : 0;

    //قیمت آخرین خرید
    public long? UnitPrice { get; set; }

    public Material Material { get; set; }

}
