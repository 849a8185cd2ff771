namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Kind of a flow formula; no kinds are defined yet.
/// </summary>
public enum FlowFormulaType
{
}
