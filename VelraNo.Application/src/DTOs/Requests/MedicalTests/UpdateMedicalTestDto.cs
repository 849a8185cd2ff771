/*
 * Every add field plus Id, which picks the test to change.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class UpdateMedicalTestDto : AddMedicalTestDto
{
    public int Id { get; set; }
}
