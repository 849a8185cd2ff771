/*
 * Filters for listing a group's services; both ids are nullable, and TaminSrvCodes has no
 * initializer, so it is null unless sent.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;

public class GetReceptionServiceGroupServiceParams
{
    public int? InsuranceContractId { get; set; }
    public int? GroupId { get; set; }
    public string[] TaminSrvCodes { get; set; }
}
