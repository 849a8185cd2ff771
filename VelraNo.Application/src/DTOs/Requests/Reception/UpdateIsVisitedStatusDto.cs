/*
 * Names several receptions at once whose visited status is updated; an empty list names none.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

public class UpdateIsVisitedStatusDto
{
    public List<int> ReceptionIds { get; set; }
}
