/*
 * Contract for cities: add returns the City entity, update and delete by DTO or id, and reads by
 * name filter or by id.
 */
using VelraNo.Application.DTOs.Requests.City;
using VelraNo.Application.DTOs.Responses.City;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICityService
    {
        Task<City> AddAsync(CreateCityDto createCityDto);
        Task UpdateAsync(EditCityDto editCityDto);
        Task<IEnumerable<CityForResponse>> GetCitiesAsync(string name);
        Task<CityForResponse> GetCityAsync(int id);
        Task DeleteAsync(int id);
    }
}
