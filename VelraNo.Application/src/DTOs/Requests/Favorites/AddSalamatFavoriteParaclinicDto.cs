/*
 * Pairs one doctor id with a list of SalamatParaClinicRepoDto entries, referenced by their full
 * namespace.
 */
namespace VelraNo.Application.DTOs.Requests.Favorites;

public class AddSalamatFavoriteParaclinicDto
{
    public int DoctorId { get; set; }
    public List<VelraNo.Application.DTOs.Requests.DoctorReasonForReference.SalamatParaClinicRepoDto> Paraclinics { get; set; }
}
