/*
 * Holds one secretary's salary settings for a single year and month, scoped to a center through
 * BaseCenterEntity. The main entity stores daily, hourly and overtime rates with worked days and
 * hours. It also owns lists of deductions, surplusages and per-service pay rules.
 * SecretaryDeduction, SecretarySurplusage and SecretaryCenterService each pair a referenced item's
 * id with a percent and a fixed amount, and carry the referenced entity as a navigation.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

using VelraNo.Domain.Entities.SalarySetting;
using System.Collections.Generic;

public class SecretarySalarySetting : BaseCenterEntity
{
    public int SecretaryId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public float HolidaysIncreasePercent { get; set; }
    public long FixedDailyAmount { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }
    public List<MonthSalarySetting>? MonthSalary { get; set; } = default!;
    public List<SecretaryDeduction>? Deductions { get; set; } = default!;
    public List<SecretarySurplusage>? Surplusages { get; set; } = default!;
    /// <summary>
    /// Services starts as an empty list, so it is non-null on a new object, while the other lists
    /// start as null.
    /// </summary>
    public List<SecretaryCenterService> Services { get; set; } = new();
    public WorkedShiftModel? WorkedShift { get; set; } = default!;
    public SalaryShareParticipation? ShareParticipation { get; set; } = default!;
    public User Secretary { get; set; } = null!;
}

public class SecretaryDeduction
{
    public int DeductionId { get; set; }
    public float DeductionPercent { get; set; }
    public long DeductionAmount { get; set; }
    public Deduction Deduction { get; set; } = default!;
}

public class SecretarySurplusage
{
    public int SurplusageId { get; set; }
    public float SurplusagePercent { get; set; }
    public long SurplusageAmount { get; set; }
    public Surplusage Surplusage { get; set; } = default!;
}

public class SecretaryCenterService
{
    public int ServiceDetailId { get; set; }
    public long FixedAmount { get; set; }
    public float Percentage { get; set; }
    public ServiceDetail ServiceDetail { get; set; } = default!;
}
