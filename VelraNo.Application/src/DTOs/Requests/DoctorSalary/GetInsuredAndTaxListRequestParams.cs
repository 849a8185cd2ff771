/*
 * Requests the insured-and-tax list for a year and month within a date range; the Salary strings
 * and DeductionType are carried as plain text.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetInsuredAndTaxListRequestParams
{
    public int Year { get; set; }
    public int Month { get; set; }
    public string SalaryDaryaft { get; set; }
    public string SalaryIzafat { get; set; }
    public string SalaryIzafatHassouse { get; set; }
    public string SalaryMotefareghe { get; set; }
    public string SalaryBimeh { get; set; }
    public string SalaryMaliyat { get; set; }
    public string DeductionType { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
