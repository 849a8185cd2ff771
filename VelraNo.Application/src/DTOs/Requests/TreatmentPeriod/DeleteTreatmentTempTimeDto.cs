/*
 * Names, by its id, the untimed treatment session to delete.
 */
namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class DeleteTreatmentTempTimeDto
{
    public int TreatmentTempTimeId { get; set; }
}
