namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCenterAppointmentResponse
{
}
