/*
 * Pairs one doctor id with the SalamatDrugRepoDto entries sent together in one favorites request.
 */
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.Favorites;

public class AddSalamatFavoriteDrugDto
{
    public int DoctorId { get; set; }
    public ICollection<SalamatDrugRepoDto> Drugs { get; set; }
}
