/*
 * Pairs a drug with its interfering drug, both as SalamatDrugRepoDto, for a doctor.
 */
namespace VelraNo.Application.DTOs.Requests.DrugInterference;

public class AddSalamatInterferenceDto
{
    public int DoctorId { get; set; }
    public SalamatDrugRepoDto DrugInterference { get; set; }
    public SalamatDrugRepoDto SalamatDrug { get; set; }
}
