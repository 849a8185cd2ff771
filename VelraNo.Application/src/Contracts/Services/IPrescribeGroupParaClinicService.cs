/*
 * Declares two parallel sets of add, list and remove operations for prescribe group paraclinic
 * items, one Tamin and one Salamat, each with its own DTO and response types.
 */
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.DTOs.Responses.ReasonForReference;

namespace VelraNo.Application.Contracts.Services
{
    public interface IPrescribeGroupParaClinicService
    {
        Task AddTaminParaClinicAsync(CreateTaminPrescribeGroupParaClinicDto taminParaClinicRepoDto);

        /// <summary>
        /// Both list methods take a doctor id plus nullable reason and group ids.
        /// </summary>
        Task<IEnumerable<PrescribeGroupTaminParaclinicResponse>> GetTaminParaClinicsAsync(int doctorId, int? reasonId, int? groupId);

        Task RemoveTaminParaClincAsync(int id);

        Task AddSalamatParaClinicAsync(CreateSalamatPrescribeGroupParaClinicDto salamatPrescribeGroupParaClinicRepoDto);

        Task<IEnumerable<PrescribeGroupSalamatParaclinicResponse>> GetSalamatParaClinicsAsync(int doctorId, int? reasonId, int? groupId);

        Task RemoveSalamatParaClinicsAsync(int id);
    }
}
