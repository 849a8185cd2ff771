using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A diagnosis that the reagents' report counts its accepted patients by.
/// </summary>
public class ReagentDiagnosisType : BaseEntity
{
    public string Title { get; set; }
}
