/*
 * Holds a salary report for assistants: a list of per-day results with their services and shifts,
 * and a separate list of summary rows. Every total on the outer class and on each day is computed
 * on each read from the current lists, so the lists can be filled in any order before the totals
 * are read. TotalSalary and the amounts on ListDetail are stored values, set by the producer
 * rather than derived here.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace VelraNo.Application.DTOs.Responses.AssistantSalary
{
    public class GetAssistantSalaryResponse
    {
        /// <summary>
        /// With no days added, each of these totals is 0 because Days starts empty. Long sums throw
        /// on overflow, and so do the int sums of reception and patient counts.
        /// </summary>
        public long TotalFixedDailyAmount => Days.Sum(d => d.FixedDailyAmount);
        public int TotalReceptionCount => Days.Sum(x => x.ReceptionCount);
        public int TotalPatientCount => Days.Sum(x => x.PatientCount);
        public long TotalCenterShareAmount => Days.Sum(x => x.TotalCenterShareAmount);
        public List<AssistantSalaryResponsePerDay> Days { get; set; } = [];
        public List<ListDetail> List { get; set; } = [];
        /// <summary>
        /// Stored rather than computed, so it need not match the day totals above.
        /// </summary>
        public decimal TotalSalary { get; set; }

        /// <summary>
        /// One assistant's fixed salary, or one day of an assistant's service shares.
        /// </summary>
        public class ListDetail
        {
            /// <summary>
            /// The row Id is a string, apart from the integer AssistantId.
            /// </summary>
            public string Id { get; set; }
            public int AssistantId { get; set; }
            public string Name { get; set; }
            public int D { get; set; }
            /// <summary>
            /// LastMonthSalary is a nullable long, while the other money fields of a row are
            /// nullable decimals.
            /// </summary>
            public long? LastMonthSalary { get; set; }
            public decimal? FixSalaryAmount { get; set; }
            public decimal? ServiceAmount { get; set; }
            public decimal? InsuranceAmount { get; set; }
            public decimal? CashAmount { get; set; }
            public decimal? UnhandledCashAmount { get; set; }
            public decimal? UnhandledInsuranceAmount { get; set; }
            public string CalculationNote { get; set; }
            public int DailyShiftCounter { get; set; }
            public int NightShiftCounter { get; set; }
            public int WorkDayCounter { get; set; }
            /// <summary>
            /// WorkHourCounter is a decimal, so it can hold part hours, while the day and shift
            /// counters are whole numbers.
            /// </summary>
            public decimal WorkHourCounter { get; set; }
        }
    }
    public class AssistantSalaryResponsePerDay
    {
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Set by the producer, unlike the totals below, which are summed from DoneServices and
        /// Shifts on each read.
        /// </summary>
        public long FixedDailyAmount { get; set; }
        public int ReceptionCount { get; set; }
        public int PatientCount { get; set; }
        public long TotalCenterShareAmount { get; set; }
        /// <summary>
        /// Adds up Count across the services, so two services with counts 2 and 3 give 5.
        /// </summary>
        public int TotalServiceCount => DoneServices.Sum(x => x.Count);
        public List<AssistantFinancialAmountService> DoneServices { get; set; } = [];
        /// <summary>
        /// Sums ServiceCost as stored on each service; Count is not multiplied in here.
        /// </summary>
        public long TotalServiceCost => DoneServices.Sum(x => x.ServiceCost);
        public long TotalHolidayCalculatedAmount => DoneServices.Sum(x => x.AssistantHolidayCalculatedAmount);
        public long TotalAssistantDiscount => DoneServices.Sum(x => x.AssistantDiscount);
        public long TotalAssistantFinalAmount => DoneServices.Sum(x => x.AssistantFinalAmount);

        public List<AssistantShiftSalaryResponsePerDay> Shifts { get; set; } = [];
        /// <summary>
        /// Sums the Amount of each shift worked that day; no shifts gives 0.
        /// </summary>
        public long TotalShiftFixedAmount => Shifts.Sum(x => x.Amount);
    }
    public class AssistantFinancialAmountService
    {
        public int CenterServiceId { get; set; }
        public string ServiceName { get; set; }
        public long ServiceCost { get; set; }
        /// <summary>
        /// Percentages and fixed amounts are nullable, so a service can carry either one, and the
        /// normal and holiday versions are separate. The holiday percent is an int, while the
        /// normal percent is a decimal.
        /// </summary>
        public decimal? AssistantFinancialPercent { get; set; }
        public long? AssistantFinancialAmount { get; set; }
        public int? HolidayAssistantFinancialPercent { get; set; }
        public long? HolidayAssistantFinancialAmount { get; set; }
        public Shared.AppEnums.CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
        public int Count { get; set; }
        public long AssistantDiscount { get; set; }
        /// <summary>
        /// These calculated amounts are stored results, filled in by the producer rather than
        /// worked out from the fields above.
        /// </summary>
        public long AssistantHolidayCalculatedAmount { get; set; }
        public long AssistantCalculatedServiceAmount { get; set; }
        public long AssistantFinalAmount { get; set; }
        public long CenterShareAmount { get; set; }
    }
    public class AssistantShiftSalaryResponsePerDay
    {
        public Shared.AppEnums.ShiftType ShiftType { get; set; }
        public long Amount { get; set; }
    }
}
