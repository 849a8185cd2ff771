using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.SalarySetting;
/// <summary>
/// Monthly salary settings for one doctor. Year and Month are plain ints with no range checks here.
/// </summary>
public class DoctorSalarySetting : BaseCenterEntity
{
    public int Year { get; set; }
    public int Month { get; set; }
    public float HolidaysIncreasePercent { get; set; }
    public decimal HolidaysAmountPerHour { get; set; }
    /// <summary>
    /// مبلغ روزانه ثابت حقوق
    /// فقط در صورتی پر می گردد 
    /// که حقوق ساعتی بودن فعال باشد
    /// </summary>
    public long FixedDailyAmount { get; set; }
    public List<MonthSalarySetting> MonthSalary { get; set; }

    /// <summary>
    /// Ties DoctorId to the Doctor navigation explicitly.
    /// </summary>
    [ForeignKey("Doctor")]
    public int DoctorId { get; set; }

    /// <summary>
    /// تعداد روز های کاری
    /// </summary>
    public int TotalWorkedDays { get; set; }
    /// <summary>
    /// مجموع ساعات اضافه کاری
    /// </summary>
    public decimal TotalOvertimeWorkedHours { get; set; }
    /// <summary>
    /// Rates are long but hours are decimal, so a product such as 2.5 × 301 = 752.5 needs rounding
    /// to fit a long.
    /// </summary>
    public long OvertimeAmountPerHour { get; set; }
    /// <summary>
    /// مجموع ساعات کاری از حاصل تفریق خروج از ورود تاریخ محاسبه به علاوه تعداد  جلسات داخل مرکز
    /// </summary>
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }

    public Doctor? Doctor { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }

    /// <summary>
    /// Base share type, without the second percentages kept for assistants.
    /// </summary>
    public SalaryShareParticipation? ShareParticipation { get; set; }
}
