/*
 * Body for checking a delivered order: the contracting-party and citizen session ids, a tracking
 * code, and one main service with other services named by check code.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCheckDeliveredOrder
{
    public string cpartySessionId { get; set; }
    public string citizenSessionId { get; set; }
    public string trackingCode { get; set; }
    public SubInfoWrapper subInfoWrapper { get; set; }
}

public class SubInfoWrapper
{
    public Service service { get; set; }
    public List<OtherService> otherServices { get; set; }
}

public class Service
{
    /// <summary>
    /// count holds 0 when unset, and numberOfPeriod is the only nullable number in the service.
    /// </summary>
    public int count { get; set; }
    public string type { get; set; }
    public string nationalNumber { get; set; }
    public string description { get; set; }
    public string consumption { get; set; }
    public int? numberOfPeriod { get; set; }
    public string consumptionInstruction { get; set; }
    public string referenceCheckCode { get; set; }
}

public class OtherService
{
    public string checkCode { get; set; }
}
