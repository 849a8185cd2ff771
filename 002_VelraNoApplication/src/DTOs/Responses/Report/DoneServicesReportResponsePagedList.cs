using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Application.DTOs.Requests.Report;

namespace VelraNo.Application.DTOs.Responses.Report;

public class DoneServicesReportResponsePagedList
{
    public int CurrentPage { get; set; }
    public int PageSize { get; set; }
    public decimal TotalCount { get; set; }
    public ICollection<GetMedicalTestPatientItemRequestDto> Items { get; set; }
    public long Sum { get; set; }
    public int Count { get; set; }
    public string ServicesSummary { get; set; }
    public string List { get; set; }
    public PaginationParams Pagination { get; set; }
    public TotalUsedMaterialCount Totals { get; set; }
}
