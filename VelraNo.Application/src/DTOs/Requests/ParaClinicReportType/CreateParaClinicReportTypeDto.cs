/*
 * A new paraclinic report type needs only a Name.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReportType;

public class CreateParaClinicReportTypeDto
{
    public string Name { get; set; }
}
