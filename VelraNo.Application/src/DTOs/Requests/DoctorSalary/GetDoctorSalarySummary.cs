/*
 * A page of a doctor's salary summary. It holds the done-service items, the total record count,
 * the page size and number, and the doctor's name. The nested Detail holds one doctor's totals:
 * service cost, discount, the doctor's and the center's shares, deductions, and reception and
 * patient counts.
 */
using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorSalarySummary
{
    public List<GetDoctorSalarySummaryItem> List { get; set; }
    public int TotalRecords { get; set; }
    public int PageSize { get; set; }
    public int Page { get; set; }
    public string DoctorName { get; set; }

    /// <summary>
    /// Per-doctor totals for the period, apart from the paged item list.
    /// </summary>
    public class Detail
    {
        public int DoctorId { get; set; }
        public string DoctorFullName { get; set; }
        public long ServiceCost { get; set; }
        public long DoctorDiscount { get; set; }
        public long DoctorShareAmount { get; set; }
        /// <summary>
        /// These three are plain strings, not numbers like the amounts around them.
        /// </summary>
        public string DoctorShareOfAssistants { get; set; }
        public string Benefits { get; set; }
        public string MonthlyWork { get; set; }
        /// <summary>
        /// Deductions reuse the assistant deduction response shape.
        /// </summary>
        public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
        public long CenterShareAmount { get; set; }
        public int ReceptionCount { get; set; }
        public int PatientCount { get; set; }
    }

    /// <summary>
    /// One done service of the doctor in the period: the patient, the service and the doctor's share.
    /// </summary>
    public class GetDoctorSalarySummaryItem
    {
        public string PatientFullName { get; set; }
        public DateTime ReceptionDate { get; set; }
        public string Title { get; set; }
        public long ServiceCost { get; set; }
        public int Count { get; set; }
        public long TotalDiscount { get; set; }
        /// <summary>
        /// A long here, while SharePercent is a nullable decimal.
        /// </summary>
        public long DiscountPercent { get; set; }
        /// <summary>
        /// SharePercent and DoctorShare are nullable, so an item may carry neither.
        /// </summary>
        public decimal? SharePercent { get; set; }
        public long HolidayAmount { get; set; }
        public long? DoctorShare { get; set; }
    }
}
