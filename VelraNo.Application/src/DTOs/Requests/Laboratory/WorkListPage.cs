/*
 * One printed page. Headers are the columns, and each row's Results line up with them by index.
 */
namespace VelraNo.Application.DTOs.Requests.Laboratory;

public class WorkListPage
{
    public List<PatientInfo> Headers { get; set; } = [];
    public List<ServiceRow> Rows { get; set; } = [];
}
