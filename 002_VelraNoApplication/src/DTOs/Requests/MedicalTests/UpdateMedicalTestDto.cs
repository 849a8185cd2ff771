namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class UpdateMedicalTestDto
{
    public int Id { get; set; }
}
