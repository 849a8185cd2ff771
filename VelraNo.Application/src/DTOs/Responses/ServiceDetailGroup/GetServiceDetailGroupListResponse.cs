/*
 * A service detail group with its center (clinic or office), parent, short name and position.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDetailGroup;

/// <summary>
/// The ServiceDetailGroup's own columns, matched by name.
/// </summary>
public class GetServiceDetailGroupListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
    public string ShortName { get; set; }
    /// <summary>
    /// Null for a group with no parent; Order is not nullable, so every group has a position.
    /// </summary>
    public int? ParentId { get; set; }
    public int Order { get; set; }
    public decimal? DifferentialSum { get; set; }
}
