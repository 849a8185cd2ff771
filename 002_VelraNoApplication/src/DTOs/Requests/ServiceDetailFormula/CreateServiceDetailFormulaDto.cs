namespace VelraNo.Application.DTOs.Requests.ServiceDetailFormula;

public class CreateServiceDetailFormulaDto
{
    public int ServiceDetailId { get; set; }
    public List<FormulaNode> Nodes { get; set; }
}
