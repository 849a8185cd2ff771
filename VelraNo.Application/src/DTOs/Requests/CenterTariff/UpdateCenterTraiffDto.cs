/*
 * The new type, end date, title, description, active flag and optional services for the center
 * tariff with this Id.
 */
using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.CenterTariff;

public class UpdateCenterTraiffDto
{
    public CenterTariffType CenterTariffType { get; set; }
    public DateTime EndDate { get; set; }
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// Null is allowed, and the shape matches the services of the add request.
    /// </summary>
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
