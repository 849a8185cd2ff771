/*
 * Declares adding, listing and deleting patient diseases.
 */
using VelraNo.Application.DTOs.Requests.Disease;
using VelraNo.Application.DTOs.Responses.Disease;

namespace VelraNo.Application.Contracts.Services
{
    public interface IPatientDiseaseService
    {
        public Task AddPatientDiseaseAsync(AddPatientDiseaseDto addPatientDiseaseDto);
        /// <summary>
        /// The listing is keyed by patient, and receptionId is nullable, so callers may pass null
        /// for it.
        /// </summary>
        public Task<IEnumerable<PatientDiseaseForResponse>> GetPatientDiseasesAsync(int patientId, int? receptionId);
        public Task DeletePatientDiseaseAsync(int id);
    }
}
