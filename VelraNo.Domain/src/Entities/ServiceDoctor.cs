using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A consultation service a doctor gives, as a first visit or a follow-up.
/// </summary>
public class ServiceDoctor : BaseEntity
{
    public int DoctorId { get; set; }
    public int ServiceId { get; set; }
    public ConsultationType ConsultationType { get; set; }
    public Doctor Doctor { get; set; }
    public ConsultationService Service { get; set; }
}
