namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Discriminator of a service formula node; each value maps to one node class.
/// </summary>
public enum FormulaNodeType
{
    Operand = 1,
    Constant = 2,
    Operator = 3
}
