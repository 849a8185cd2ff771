using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class AddVisitNoteDto
{
    public ICollection<GetMedicalTestPatientItemRequestDto> Items { get; set; }
}
