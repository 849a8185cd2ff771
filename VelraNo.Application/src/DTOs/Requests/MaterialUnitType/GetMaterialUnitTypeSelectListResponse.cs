/*
 * Declares exactly the same members as GetMaterialUnitTypeResponse but does not inherit from it,
 * so a column added to one must be added to the other by hand.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialUnitType;

/// <summary>
/// The MaterialUnitType's own columns, matched by name.
/// </summary>
public class GetMaterialUnitTypeSelectListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Title { get; set; }
    public string Comment { get; set; }
    public int? ParentId { get; set; }
    public decimal? DefaultConversionRate { get; set; }
}
