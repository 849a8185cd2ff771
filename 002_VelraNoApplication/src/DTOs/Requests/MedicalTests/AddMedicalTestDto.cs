namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class AddMedicalTestDto
{
    public string Title { get; set; }
}
