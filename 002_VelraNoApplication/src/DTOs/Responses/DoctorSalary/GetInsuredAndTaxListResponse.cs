namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

public class GetInsuredAndTaxListResponse
{
    public ICollection<global::VelraNo.Domain.Entities.Doctor> Doctors { get; set; }
    public string Assistants { get; set; }
    public string Secretaries { get; set; }
}
