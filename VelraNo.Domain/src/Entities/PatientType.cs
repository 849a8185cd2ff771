using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A patient type the reception report counts receptions by; walk-in types start with "حضوری".
/// </summary>
public class PatientType : BaseEntity
{
    public string Title { get; set; }
}
