/*
 * Picks a report type by Id and sets its Name.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReportType;

public class UpdateParaClinicReportTypeDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
