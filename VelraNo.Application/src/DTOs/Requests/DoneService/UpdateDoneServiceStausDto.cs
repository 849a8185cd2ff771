/*
 * Sets one optional lab test status on a set of medical test patient items.
 */
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

namespace VelraNo.Application.DTOs.Requests.DoneService;

public class UpdateDoneServiceStausDto
{
    public ICollection<GetMedicalTestPatientItemRequestDto> Items { get; set; }
    public LabTestStatus? StatusId { get; set; }
}
