/*
 * Reuses every field of the add request and adds the Id of the period to update.
 */
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class UpdateTreatmentPeriodDto : AddTreatmentPeriodDto
{
    public int Id { get; set; }
}
