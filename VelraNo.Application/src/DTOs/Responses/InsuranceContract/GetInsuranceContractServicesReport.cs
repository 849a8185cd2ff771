/*
 * One report row per delivered service under a contract: date, patient and doctor names, patient
 * national number, service name, cost and insurance share.
 */
namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class GetInsuranceContractServicesReport
{
    public DateTime CreateDate { get; set; }
    public string PatientFullName { get; set; }
    public string PatientNationalNumber { get; set; }
    public string DoctorFullName { get; set; }
    public string ServiceName { get; set; }
    public long ServiceCost { get; set; }
    public long InsuranceShare { get; set; }
}
