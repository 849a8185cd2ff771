/*
 * Checks that a doctor id exists, and searches a center's doctors by a query string, returning
 * reception provider models.
 */
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IDoctorRepository
{
    Task<bool> IsExist(int id);
    Task<List<GetReceptionProviderModel>> GetDoctorsAsync(string query, BaseCenterDto centerInfo);

}
