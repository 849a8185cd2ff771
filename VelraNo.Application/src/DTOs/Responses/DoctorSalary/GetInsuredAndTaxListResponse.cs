/*
 * Groups the month's insurance and tax rows into doctors, assistants and secretaries; every row
 * has the same type.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

public class GetInsuredAndTaxListResponse
{
    public List<GetInsuredAndTaxListDetailResponse> Doctors { get; set; }
    public List<GetInsuredAndTaxListDetailResponse> Assistants { get; set; }
    public List<GetInsuredAndTaxListDetailResponse> Secretaries { get; set; }
}
