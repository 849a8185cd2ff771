namespace VelraNo.Application.DTOs.Responses.CenterSecretaryShift;

public class GetCenterSecretaryShiftResponse
{
}
