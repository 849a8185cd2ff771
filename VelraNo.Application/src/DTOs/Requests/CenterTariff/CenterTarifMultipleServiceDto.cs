/*
 * Names a center tariff by id and a list of service ids.
 */
namespace VelraNo.Application.DTOs.Requests.CenterTariff;

public class CenterTarifMultipleServiceDto
{
    public int CenterTarifId { get; set; }
    public List<int> ServiceIds { get; set; }
}
