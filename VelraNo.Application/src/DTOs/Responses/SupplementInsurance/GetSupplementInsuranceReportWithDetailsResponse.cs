/*
 * Detail row of the supplement insurance report; the export class in this namespace has the same
 * properties with Display names added.
 */
namespace VelraNo.Application.DTOs.Responses.SupplementInsurance;

public class GetSupplementInsuranceReportWithDetailsResponse
{
    public DateTime CreateDate { get; set; }
    public string PatientFullName { get; set; }
    public string PatientNationalNumber { get; set; }
    public string DoctorFullName { get; set; }
    public string ServiceName { get; set; }
    public long ServiceCost { get; set; }
    public long SupplementInsuranceShare { get; set; }
}
