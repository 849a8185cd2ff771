/*
 * Holds a name text and a nullable department id, which can be left unset.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetAssistantForReserveTimeParams
{
    public string Name { get; set; }
    public int? DepartmentId { get; set; }
}
