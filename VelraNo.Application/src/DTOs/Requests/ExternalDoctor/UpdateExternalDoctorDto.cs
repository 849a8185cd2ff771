/*
 * The create fields plus the Id of the external doctor to update.
 */
namespace VelraNo.Application.DTOs.Requests.ExternalDoctor;

public class UpdateExternalDoctorDto : CreateExternalDoctorDto
{
    public int Id { get; set; }
}
