namespace VelraNo.Application.DTOs.Responses.PatientRentalDevice;

public class GetPatientRentalDeviceResponse
{
}
