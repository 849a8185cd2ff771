/*
 * Request shapes for asking a service's free reservation slots: a required service with optional
 * doctor, detail and presentation type filters, plus one center and the duration in minutes chosen
 * for each of its center services.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetCenterServiceReserveTimesParams
{
    public Guid? DoctorId { get; set; }

    public int ServiceId { get; set; }
    public int? ServiceDetailId { get; set; }
    public int? ServicePresentationTypeId { get; set; }
    public SelectCenterForServiceFreeTimeDto Center { get; set; }
}

public class SelectCenterForServiceFreeTimeDto
{
    /// <summary>
    /// OfficeId or ClinicId
    /// </summary>
    public int CenterId { get; set; }

    public List<SelectedCenterServiceDurationDto> SelectedCenterServiceDurations { get; set; }
}

public class SelectedCenterServiceDurationDto
{
    public int CenterServiceId { get; set; }
    public int DurationInMinute { get; set; }
}
