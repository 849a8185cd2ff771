/*
 * Holds one employee's salary inputs for a Year and Month: daily, hourly and overtime rates beside
 * the worked days and hours. It also carries month salary settings, worked-shift and
 * share-participation settings, and lists of deductions and surplusages.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.SalarySetting;
using System.Collections.Generic;

namespace VelraNo.Domain.Entities;

public class EmployeeSalarySetting : BaseCenterEntity
{
    public int EmployeeId { get; set; }
    //settings
    public int Year { get; set; }
    public int Month { get; set; }
    public long FixedDailyAmount { get; set; }
    public int TotalWorkedDays { get; set; }
    /// <summary>
    /// Hours are decimal, so part hours such as 7.5 fit, while worked days are whole numbers.
    /// </summary>
    public decimal TotalOvertimeWorkedHours { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }

    public List<MonthSalarySetting>  MonthSalary { get; set; } = default!;
    public WorkedShiftModel WorkedShift { get; set; } = default!;
    public SalaryShareParticipation ShareParticipation { get; set; } = default!;
    public List<EmployeeDeduction>  Deductions { get; set; } = default!;
    public List<EmployeeSurplusage>  Surplusages { get; set; } = default!;
    

    public User Employee { get; set; } = default!;
}
/// <summary>
/// Has no Id of its own; each value pairs a percent and an amount with the Deduction definition it
/// applies.
/// </summary>
public class EmployeeDeduction 
{
    public int DeductionId { get; set; }

    public float DeductionPercent { get; set; }

    public long DeductionAmount { get; set; }

    public Deduction Deduction { get; set; } = default!;
}

/// <summary>
/// Mirrors EmployeeDeduction for extra pay: a percent and an amount tied to a Surplusage
/// definition, with no Id of its own.
/// </summary>
public class EmployeeSurplusage
{
    public int SurplusageId { get; set; }
    public float SurplusagePercent { get; set; }
    public long SurplusageAmount { get; set; }
    public Surplusage Surplusage { get; set; } = default!;
}
