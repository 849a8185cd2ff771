/*
 * Pairs one doctor id with a list of TaminParaClinicRepoDto entries, referenced by their full
 * namespace.
 */
namespace VelraNo.Application.DTOs.Requests.Favorites;

public class AddTaminFavoriteParaclinicDto
{
    public int DoctorId { get; set; }
    public List<VelraNo.Application.DTOs.Requests.DoctorReasonForReference.TaminParaClinicRepoDto> Paraclinics { get; set; }
}
