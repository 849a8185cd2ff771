/*
 * Gathers an assistant's salary settings and worked figures: shift amounts, holiday, hourly and
 * overtime rates, worked days and hours, monthly items, share participation, and lists of
 * deductions and surplus amounts.
 */
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Responses.AssistantSalary
{
    public class GetAssistantSalarySettingResponse
    {
        public WorkedShiftModel ShiftsModelFixedAmount { get; set; }
        /// <summary>
        /// HolidaysIncreasePercent is a float, while the hourly money rates are decimal or long.
        /// </summary>
        public float HolidaysIncreasePercent { get; set; }
        public decimal HolidaysAmountPerHour { get; set; }
        public long FixedDailyAmount { get; set; }
        public int TotalWorkedDays { get; set; }
        public decimal TotalOvertimeWorkedHours { get; set; }
        public long OvertimeAmountPerHour { get; set; }
        public decimal TotalWorkedHours { get; set; }
        public long AmountPerHour { get; set; }
        /// <summary>
        /// MonthlySalary starts as null, unlike Deductions and Surplusages, which start as empty
        /// sequences.
        /// </summary>
        public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
        public WorkedShiftAmountDto WorkedShift { get; set; }
        public AssistantSalaryShareParticipationDto ShareParticipation { get; set; }
        public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; } = [];
        public IEnumerable<GetAssistantSurplusageResponse> Surplusages { get; set; } = [];
    }
}
