namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

/// <summary>
/// A staff member's row of the month's insurance and tax list, with the deductions of the
/// month's receipt (0 without one).
/// </summary>
public class GetInsuredAndTaxListDetailResponse
{
    public int Id { get; set; }
    public string FullName { get; set; }
    public string NationalCode { get; set; }
    public string Credit1 { get; set; }
    public string Credit2 { get; set; }
    public long DeduceInsurance { get; set; }
    public long DeduceTax { get; set; }
    public string EmploymentType { get; set; }
    public string InsuranceNumber { get; set; }
    public string PersonnelNumber { get; set; }
    public long Amount { get; set; }
}
