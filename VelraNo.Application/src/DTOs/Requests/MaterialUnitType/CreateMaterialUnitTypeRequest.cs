/*
 * Fields for a new material unit type; ParentId and DefaultConversionRate are nullable and may be
 * left out.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialUnitType;

public class CreateMaterialUnitTypeRequest
{
    public string Title { get; set; }
    public string Description { get; set; }
    public bool IsEditable { get; set; }
    public int? ParentId { get; set; }
    public decimal? DefaultConversionRate { get; set; }
}
