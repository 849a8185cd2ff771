/*
 * Declares two paged searches: one over paraclinics and one over Tamin paraclinics, each with its
 * own parameter type.
 */
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Services.Responses.PagedList;
using System.Threading.Tasks;

namespace VelraNo.Application.Contracts.Services
{
    public interface IParaClinicsService
    {
        Task<PagedList<ParaClinicsResponse>> GetAsync(SearchParaClinicsParameters parameters);
        Task<PagedList<TaminParaClinicsResponse>> GetTaminParaClinicsAsync(SearchTaminParaClinicsParams parameters);
    }
}
