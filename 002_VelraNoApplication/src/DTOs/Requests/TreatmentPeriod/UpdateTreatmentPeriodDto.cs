using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class UpdateTreatmentPeriodDto
{
    public List<DoctorReserveTime> TreatmentPeriodTimes { get; set; }
    public int Id { get; set; }
    public ICollection<TreatmentPeriodTempTime> TreatmentPeriodTempTimes { get; set; }
    public int PatientId { get; set; }
}
