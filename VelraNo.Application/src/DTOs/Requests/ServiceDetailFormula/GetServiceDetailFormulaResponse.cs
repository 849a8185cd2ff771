/*
 * Returns a service's formula as nodes in the same shape the create request takes.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailFormula;

public class GetServiceDetailFormulaResponse
{
    public int ServiceDetailId { get; set; }
    public List<FormulaNodeDto> Nodes { get; set; }
}
