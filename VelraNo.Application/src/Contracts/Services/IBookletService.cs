/*
 * Contract for booklet insurance types; one BookletDto type serves add, update, the single read by
 * id and the name-filtered list.
 */
using VelraNo.Application.DTOs.Requests.Booklet;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IBookletService
    {
        Task<BookLetInsuranceType> AddAsync(BookletDto bookletDto);
        Task UpdateAsync(BookletDto bookletDto);
        Task<IEnumerable<BookletDto>> GetBookletsAsync(string name);
        Task<BookletDto> GetBookletAsync(int id);
        Task DeleteAsync(int id);
    }
}
