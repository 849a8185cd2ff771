namespace VelraNo.Application.DTOs.Requests.ServiceDetailFormula;

/// <summary>
/// One node of a formula in its order; only the field of its type is filled: the operand's
/// service id, the constant's value or the operator sign.
/// </summary>
public class FormulaNodeDto
{
    public FormulaNodeType NodeType { get; set; }
    public int Order { get; set; }
    public int? ServiceDetailId { get; set; }
    public double? ConstantValue { get; set; }
    public string Operator { get; set; }
}
