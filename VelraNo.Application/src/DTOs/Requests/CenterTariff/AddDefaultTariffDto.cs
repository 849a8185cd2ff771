/*
 * A default tariff with a description, end date, active flag and optional services.
 */
using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.CenterTariff;

public class AddDefaultTariffDto
{
    public string Description { get; set; }
    public DateTime EndDate { get; set; }
    public bool IsActive { get; set; }
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
