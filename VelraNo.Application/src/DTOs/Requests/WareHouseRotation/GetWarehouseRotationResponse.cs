/*
 * The warehouse-level shortage and surplus totals sit beside a per-material list. That list starts
 * empty, so a rotation with no materials returns an empty list rather than null.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

/// <summary>
/// One warehouse count with each material's recorded stock, counted number, shortage and surplus.
/// </summary>
public class GetWarehouseRotationResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public string? Description { get; set; }
    public int WarehouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    public int UserId { get; set; }
    public decimal DeductionCount { get; set; }
    public decimal AdditionCount { get; set; }
    public List<MaterialItem> Materials { get; set; } = [];

    public class MaterialItem
    {
        public int MaterialId { get; set; }
        public string? MaterialName { get; set; }
        public decimal CountInApp { get; set; }
        /// <summary>
        /// CountedNumber is an int while the recorded CountInApp is decimal, so only the recorded
        /// stock can be fractional.
        /// </summary>
        public int CountedNumber { get; set; }
        public decimal DeductionCount { get; set; }
        public decimal AdditionCount { get; set; }
        public long? UnitPrice { get; set; }
    }
}
