namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The diagnostic state of a reception; the closed receptions report keeps only Closed.
/// </summary>
public enum DiagnosticStatusTypeEnum
{
    Closed = 1
}
