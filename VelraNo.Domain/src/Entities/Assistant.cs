using VelraNo.Domain.Common;
using VelraNo.Domain.Enums;

namespace VelraNo.Domain.Entities;

/// <summary>
/// An assistant on the center's payroll: fixed monthly salary, share percentage and pay rule.
/// </summary>
public class Assistant : BaseCenterEntity
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public long SalaryAmount { get; set; }
    public decimal SalarySharePercentage { get; set; }
    public AssistantRuleTypeEnum AssistantRuleType { get; set; }
    public int? AdmissionId { get; set; }
    public Admission Admission { get; set; }
    public ICollection<AssistantSalary> AssistantSalaries { get; set; } = new List<AssistantSalary>();
}

/// <summary>
/// A work admission shared by a doctor and their assistants, with its monthly schedules.
/// </summary>
public class Admission : BaseEntity
{
    public ICollection<Schedule> Schedules { get; set; } = new List<Schedule>();
}

/// <summary>
/// One Shamsi day of an admission's schedule: the day's value (1 for a whole day) and its hours.
/// </summary>
public class Schedule : BaseEntity
{
    public int AdmissionId { get; set; }
    public Admission Admission { get; set; }
    public int ScheduleYear { get; set; }
    public int ScheduleMonth { get; set; }
    public int Day { get; set; }
    public decimal CurrentDayValue { get; set; }
    public decimal? WorkHours { get; set; }
}

/// <summary>
/// An assistant's salary for one Shamsi month, with what carries to the next month.
/// </summary>
public class AssistantSalary : BaseEntity
{
    public int AssistantId { get; set; }
    public Assistant Assistant { get; set; }
    public int Y { get; set; }
    public int M { get; set; }
    public long? NextSalary { get; set; }
}

/// <summary>
/// A Shamsi date kept as its year, month and day.
/// </summary>
[Owned]
public class ShamsiDate
{
    public int Y { get; set; }
    public int M { get; set; }
    public int D { get; set; }
}

/// <summary>
/// One priced service line of a reception, by doctor and Shamsi day, that the assistants' salary
/// is worked out from.
/// </summary>
public class ReceptionServiceLine : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public ShamsiDate CreatedOnShamsi { get; set; } = new();
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    public int ServiceId { get; set; }
    public ServiceDetail Service { get; set; }
    public int? AssistantId { get; set; }
    public PriceSourceEnum PriceSource { get; set; }
    public ServiceProviderEnum ServiceProvider { get; set; }
    public long FinalPrice { get; set; }
    public long DoctorDiscount { get; set; }
}
