/*
 * An empty Ditas reply type that declares no properties of its own.
 */
namespace VelraNo.Application.ExternalServices.Ditas.Dtos;

public class DitasGetAppointmentByTQIDResponse
{
}
