/*
 * Paging and filters for listing center services: deletion flag, service detail, title, custom id,
 * national code, group, an overdue switch and two Skip ids. The nullable filters can each be left
 * empty.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class GetCenterServiceParamteres
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int? SkipDoctorService { get; set; }
    public int? SkipAssistantService { get; set; }
    public bool? IsDelete { get; set; }
    public int? ServiceDetailId { get; set; }
    public string Title { get; set; }
    public int? CustomId { get; set; }
    public string ServiceDetailNationalCode { get; set; }
    public int? ServiceDetailGroupId { get; set; }
    public bool? ShowOverdue { get; set; }
}
