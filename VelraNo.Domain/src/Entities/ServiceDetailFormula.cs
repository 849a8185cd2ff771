/*
 * Stores a service's formula as a list of nodes: operands that point at other services, numeric
 * constants and operator strings. Each node keeps its NodeType, and its Order fixes its position
 * within the formula.
 */
using System.Collections.Generic;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class ServiceDetailFormula : BaseCenterEntity
{
    public int ServiceDetailId { get; set; }
    
    public ServiceDetail? ServiceDetail { get; set; }
    
    public List<FormulaNode> Nodes { get; set; } = new();

    public DateTime? UpdateDateTime { get; set; }
}

/// <summary>
/// Abstract base; each node links back to its formula through ServiceDetailFormulaId.
/// </summary>
public abstract class FormulaNode
{
    public int Id { get; set; }
    public int ServiceDetailFormulaId { get; set; }
    public int Order { get; set; }
    public FormulaNodeType NodeType { get; set; }
    public ServiceDetailFormula? Formula { get; set; }
}

public class OperandNode : FormulaNode
{
    public int ServiceDetailId { get; set; }
}   

public class ConstantNode : FormulaNode
{
    public double Value { get; set; }
}

public class OperatorNode : FormulaNode
{
    public string Operator { get; set; }
}
