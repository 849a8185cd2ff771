/*
 * Record extending BaseAlbenorAccountingRequest with an insurance id, a material id and their
 * custom code. As a record, it compares by value.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

namespace VelraNo.Application.DTOs.Requests.MaterialCustomCode;

public record AddMaterialCustomCodeDto : BaseAlbenorAccountingRequest
{
    public int InsuranceId { get; set; }
    public int MaterialId { get; set; }
    public string Code { get; set; }
}
