/*
 * Paging and filters for listing service details: PageNumber and PageSize pick the page, and each
 * nullable filter can be left unset; SkipCenterTariff is an int, not a flag.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDetail;

public class GetServiceDetailParams
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public string Name { get; set; }
    public int? GroupId { get; set; }
    public int? Id { get; set; }
    public string? NationalCode { get; set; }
    public int? SkipCenterTariff { get; set; }
    public string TaminSrvCode { get; set; }
    public bool? IsDefault { get; set; }
    public int? CustomId { get; set; }
    public bool? SkipChild { get; set; }
    public bool? ShowInLabReception { get; set; }
}
