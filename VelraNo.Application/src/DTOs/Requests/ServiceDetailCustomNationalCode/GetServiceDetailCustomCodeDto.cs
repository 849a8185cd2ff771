/*
 * Read shape of a custom service code: the service, the insurance and the code text, plus the
 * clinic or office it belongs to, its create date and its IsDelete flag.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;

/// <summary>
/// The ServiceDetailCustomCode's own columns, matched by name.
/// </summary>
public class GetServiceDetailCustomCodeDto
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int ServiceDetailId { get; set; }
    public int InsuranceId { get; set; }
    public string Code { get; set; }
}
