using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

namespace VelraNo.Application.DTOs.Requests.CenterTariff;

public class CalculateCenterServicePriceRequestDto
{
    public ICollection<GetMedicalTestPatientItemRequestDto> Items { get; set; }
}
