namespace VelraNo.Infrastructure.Extensions;

/// <summary>
/// Names of the stored procedures the reports call (SQL Server only).
/// </summary>
public static class StoreNames
{
    public const string GetXmlReagents = "GetXmlReagents";
    public const string GetXmlReagentVirtualReceptions = "GetXmlReagentVirtualReceptions";
}
