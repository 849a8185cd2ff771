/*
 * Lists one center tariff of a clinic or office: its type, title, description, the StartDate to
 * EndDate span, and its active and deleted flags, without its services.
 */
namespace VelraNo.Application.DTOs.Responses.CenterTariff;

/// <summary>
/// The CenterTariff's own columns, matched by name.
/// </summary>
public class CenterTariffListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public CenterTariffType CenterTariffType { get; set; }
    public string Description { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool IsActive { get; set; }
    public string Title { get; set; }
}
