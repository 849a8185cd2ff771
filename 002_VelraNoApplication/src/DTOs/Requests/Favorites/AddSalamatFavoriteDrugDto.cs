using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.Favorites;

public class AddSalamatFavoriteDrugDto
{
    public int DoctorId { get; set; }
    public ICollection<PrescribeGroupDrug> Drugs { get; set; }
}
