/*
 * Per-doctor favourite paraclinic items, with separate Tamin and Salamat methods for add, list and
 * remove. Removal takes both the item id and doctorId, and each list returns its matching repo
 * DTO.
 */
using VelraNo.Application.DTOs.Requests.Favorites;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

namespace VelraNo.Application.Contracts.Services;

public interface IFavoritePraClinicService
{
    Task AddTaminParaClinicAsync(AddTaminFavoriteParaclinicDto taminParaClinicRepoDto);
    Task<IEnumerable<TaminParaClinicRepoDto>> GetTaminParaClinicsAsync(int doctorId);
    Task RemoveTaminParaClincAsync(int id, int doctorId);
    Task AddSalamatParaClinicAsync(AddSalamatFavoriteParaclinicDto salamatParaClinicRepoDto);
    Task<IEnumerable<SalamatParaClinicRepoDto>> GetSalamatParaClinicsAsync(int doctorId);
    Task RemoveSalamatParaClinicsAsync(int id, int doctorId);
}
