namespace VelraNo.Application.DTOs.Responses.DoctorFee;

public class GetDoctorFeeByIdResponse
{
}
