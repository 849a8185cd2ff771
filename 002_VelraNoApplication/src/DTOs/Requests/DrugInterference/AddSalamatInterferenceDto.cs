namespace VelraNo.Application.DTOs.Requests.DrugInterference;

public class AddSalamatInterferenceDto
{
    public int DoctorId { get; set; }
    public string DrugInterference { get; set; }
    public string SalamatDrug { get; set; }
}
