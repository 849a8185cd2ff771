using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A doctor's manual commission in a center: an amount added to (or taken from) the doctor's salary
/// each time the doctor's share of a service is changed by hand.
/// </summary>
public class DoctorManualCommission : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    public long SalaryAddition { get; set; }
    public string Title { get; set; }
}
