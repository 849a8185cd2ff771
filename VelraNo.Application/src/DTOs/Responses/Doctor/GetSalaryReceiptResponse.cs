/*
 * Carries a staff member's salary receipt: a header, a list of titled amount items, and separate
 * fields for card, debt, receipt, share and shift data. The totals are not stored. TotalSummary
 * builds a new summary from Items on every read, so a change to Items shows on the next read. A
 * null or empty Items gives all zeros, and Enumerable.Sum over long throws on overflow. For
 * example, items of 100 (benefit), 50 (monthly work) and 30 (no flag) give Benefits 100,
 * MonthlyWork 50 and Deduction 30.
 */
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Responses.Doctor;

public class GetSalaryReceiptResponse
{
    public HeaderModel Header { get; set; }
    public List<DetailModel> Items { get; set; }

    /// <summary>
    /// Totals of the items: benefits, monthly work, and deductions (items with neither flag).
    /// </summary>
    public TotalSummaryModel TotalSummary => new()
    {
        Benefits = Items?.Where(x => x.IsBenefit).Sum(x => x.Amount) ?? 0,
        MonthlyWork = Items?.Where(x => x.IsMonthlyWork).Sum(x => x.Amount) ?? 0,
        Deduction = Items?.Where(x => !x.IsBenefit && !x.IsMonthlyWork).Sum(x => x.Amount) ?? 0
    };
    public string CurrentCreditCard { get; set; }
    public long CurrentDebt { get; set; }
    public string CurrentReceipt { get; set; }
    public string DoctorName { get; set; }
    public string Doctorid { get; set; }
    public string MeliCode { get; set; }
    public string ToDateString { get; set; }
    public int WorkMonth { get; set; }
    public long TotalCheckoutAmount { get; set; }
    public string CurrentDeduction { get; set; }
    public string CurrentSurplus { get; set; }
    public string DoctorFatherName { get; set; }
    public long PreviousDebt { get; set; }
    /// <summary>
    /// WorkedShiftModel is not a nested type of this class; the name resolves outside it.
    /// </summary>
    public WorkedShiftModel? WorkedShift { get; set; }
    public long NormalShare { get; set; }
    public long WorkedShiftAmount { get; set; }

    /// <summary>
    /// An item with both flags set is added to both Benefits and MonthlyWork in TotalSummary, and
    /// never to Deduction.
    /// </summary>
    public class DetailModel
    {
        public string Title { get; set; }
        public long Amount { get; set; }
        public bool IsBenefit { get; set; }
        public bool IsMonthlyWork { get; set; }
    }

    public class TotalSummaryModel
    {
        public long Benefits { get; set; }
        public long MonthlyWork { get; set; }
        public long Deduction { get; set; }
    }

    public class HeaderModel
    {
        public string Title { get; set; }
        public string PersianYear { get; set; }
        public string PersianMonth { get; set; }
        public string FullName { get; set; }
        public string? NationalCode { get; set; }
        public string CenterName { get; set; }
        public string? EmploymentType { get; set; }
        public string? InsuranceNumber { get; set; }
        public string PersonnelNumber { get; set; }
    }
}
