/*
 * Carries the insurance report through one of two constructors. The empty one leaves every list
 * null; the other fills only Totals, leaving Items null and TotalCount at zero.
 */
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

namespace VelraNo.Application.DTOs.Responses.Report;

public class InsuranceReportsListResponseDto
{
    public List<InsuranceReportResponseDto> Items { get; set; }
    public int TotalCount { get; set; }

    /// <summary>
    /// Leaves Items and Totals null, so callers set whichever the response needs.
    /// </summary>
    public InsuranceReportsListResponseDto()
    {
    }

    /// <summary>
    /// The per-insurance totals of the reception summary, one row per insurance.
    /// </summary>
    public InsuranceReportsListResponseDto(List<InsuranceReportsResponseDto> totals) => Totals = totals;

    public List<InsuranceReportsResponseDto> Totals { get; set; }

    /// <summary>
    /// One reception's insurance row. Contract rates and CenterDiscount are decimal, while base
    /// rates, shares and VAT amounts are long; PatientName may be null.
    /// </summary>
    public class InsuranceReportResponseDto
    {
        public int Id { get; set; }
        public int ReceptionNo { get; set; }
        public DateTime CreationDate { get; set; }
        public string? PatientName { get; set; }
        public string NationalNo { get; set; }
        public long InsuranceService { get; set; }
        public long InsuranceBaseRate { get; set; }
        public decimal InsuranceContractRate { get; set; }
        public decimal CenterDiscount { get; set; }
        public long VatAmount { get; set; }
        public long InsuranceShare { get; set; }
        public long PatientShare { get; set; }
        public long SupplementaryInsuranceBaseRate { get; set; }
        public decimal SupplementaryInsuranceContractRate { get; set; }
        public long SupplementaryInsuranceShare { get; set; }
        public long SupplementaryInsuranceVatAmount { get; set; }
    }
}
