/*
 * Provides create, read, update and delete for insurance booklet types, using one DTO type for
 * every operation and AutoMapper to convert in both directions. The queries have no center filter.
 * Lookups by id throw BadRequestException when the booklet is missing. Deletion is refused while
 * any reception still references the booklet.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Booklet;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System;

namespace VelraNo.Infrastructure.Services
{
    public class BookletService : IBookletService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;


        public BookletService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        /// <summary>
        /// Returns the saved entity itself rather than a DTO.
        /// </summary>
        public async Task<BookLetInsuranceType> AddAsync(BookletDto bookletDto)
        {
            Ensure.ArgumentNotNull(bookletDto, nameof(bookletDto));

            var booklet = _mapper.Map<BookLetInsuranceType>(bookletDto);

            // AddAsync only starts tracking; the insert is executed by SaveChangesAsync.
            await _context.BookLetInsuranceTypes.AddAsync(booklet);
            await _context.SaveChangesAsync();

            return booklet;
        }

        public async Task UpdateAsync(BookletDto bookletDto)
        {
            Ensure.ArgumentNotNull(bookletDto, nameof(bookletDto));

            // FindAsync can return an instance already tracked by this context without querying
            // the database.
            var booklet = await _context.BookLetInsuranceTypes.FindAsync(bookletDto.Id);

            if (booklet == null)
            {
                throw new BadRequestException("اطلاعات دفترچه یافت نشد");
            }

            // Values are copied onto the tracked entity, and only changed columns are written on
            // save.
            _mapper.Map(bookletDto, booklet);

            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<BookletDto>> GetBookletsAsync(string name)
        {
            // The query stays unexecuted until ToListAsync. A null, empty or whitespace name
            // leaves it unfiltered, so all booklets are returned.
            var data = _context.BookLetInsuranceTypes.AsQueryable();

            if (!string.IsNullOrWhiteSpace(name))
            {
                // Matches the name anywhere in the title as a substring.
                data = data.Where(x => x.Title.Contains(name));
            }

            return _mapper.Map<IEnumerable<BookletDto>>(await data.AsNoTracking().ToListAsync());
        }

        public async Task<BookletDto> GetBookletAsync(int id)
        {
            var booklet = await _context.BookLetInsuranceTypes.FindAsync(id);

            if (booklet == null)
            {
                throw new BadRequestException("اطلاعات دفترچه یافت نشد");
            }

            return _mapper.Map<BookletDto>(booklet);
        }

        public async Task DeleteAsync(int id)
        {
            // Receptions are included so the usage check below sees them.
            var booklet = await _context.BookLetInsuranceTypes.Include(x => x.Receptions)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (booklet == null)
            {
                throw new BadRequestException("اطلاعات دفترچه یافت نشد");
            }

            // Removal happens only when no reception references the booklet. Otherwise the method
            // throws and nothing is saved.
            if (!booklet.Receptions.Any())
            {
                _context.BookLetInsuranceTypes.Remove(booklet);
            }
            else
            {
                throw new BadRequestException("اطلاعات این دفترچه در برنامه استفاده شده است و قابل حذف نمی باشد");
            }

            await _context.SaveChangesAsync();
        }

    }
}
