/*
 * Sends service settings as a nullable collection of insurance contract service rows.
 */
using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.ServiceDetailSetting;

public class UpdateServiceDetailSettingRequest
{
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
