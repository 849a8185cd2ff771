/*
 * One page of a center tariff's services, filtered by an optional service group and a title.
 */
namespace VelraNo.Application.DTOs.Requests.CenterTariff;

public class GetCenterTariffServicesRequest
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int CenterTriffId { get; set; }
    public int? ServiceDetailGroupId { get; set; }
    public string ServiceTitle { get; set; }
}
