/*
 * Creates, edits, reads and deletes City rows in the shared ApplicationDbContext. Each write saves
 * immediately. Reads return CityForResponse with the state's name attached, and an unknown id
 * raises BadRequestException. A delete first loads the city's banks, clinics and offices, and it
 * refuses to remove a city that any of them still references.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.City;
using VelraNo.Application.DTOs.Responses.City;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class CityService : ICityService, IScopedDependency
{
    private readonly ApplicationDbContext _context;

    public CityService(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<City> AddAsync(CreateCityDto createCityDto)
    {
        Ensure.ArgumentNotNull(createCityDto, nameof(createCityDto));

        var city = new City
        {
            Name = createCityDto.Name,
            StateId = createCityDto.StateId
        };

        await _context.Cities.AddAsync(city);
        // After this save, city carries its database-assigned Id, so the caller can use the
        // returned entity directly.
        await _context.SaveChangesAsync();


        return city;
    }

    public async Task UpdateAsync(EditCityDto editCityDto)
    {
        Ensure.ArgumentNotNull(editCityDto, nameof(editCityDto));

        // FindAsync looks up the primary key and returns an already tracked entity without a
        // query. The tracked city is then changed in place and saved.
        var city = await _context.Cities.FindAsync(editCityDto.Id);

        if (city is null)
            throw new BadRequestException("اطلاعات شهر یافت نشد");

        city.Name = editCityDto.Name;
        city.StateId = editCityDto.StateId;

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<CityForResponse>> GetCitiesAsync(string name)
    {
        var cities = _context.Cities.AsQueryable();
        // A null, empty or whitespace name applies no filter, so every city is returned.
        if (!string.IsNullOrWhiteSpace(name))
        {
            cities = cities.Where(x => x.Name.Contains(name));
        }

        // Reading State.Name inside the projection is translated into a join, so this query needs
        // no Include.
        var result = await cities.Select(x => new CityForResponse
        {
            Id = x.Id,
            Name = x.Name,
            StateId = x.StateId,
            StateName = x.State.Name
        })
            .AsNoTracking()
            .ToListAsync();

        return result;
    }

    public async Task<CityForResponse> GetCityAsync(int id)
    {
        // Here the entity itself is loaded and State.Name is read afterwards, so State must be
        // included or it would be null.
        var city = await _context.Cities
            .Include(x => x.State)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == id);

        if (city is null)
            throw new BadRequestException("اطلاعات شهر یافت نشد");

        return new CityForResponse
        {
            Id = city.Id,
            Name = city.Name,
            StateId = city.StateId,
            StateName = city.State.Name
        };
    }

    public async Task DeleteAsync(int id)
    {
        // The three collections are loaded so that the usage check below can test them in memory.
        var city = await _context.Cities
           .Include(x => x.Banks)
           .Include(x => x.Clinics)
           .Include(x => x.Offices)
           .FirstOrDefaultAsync(x => x.Id == id);

        if (city is null)
            throw new BadRequestException("اطلاعات شهر یافت نشد");

        // One bank, clinic or office is enough to refuse the delete. In that case the exception is
        // thrown before SaveChangesAsync, so nothing is removed.
        if (!city.Banks.Any() && !city.Clinics.Any() && !city.Offices.Any())
        {
            _context.Cities.Remove(city);
        }
        else
            throw new BadRequestException("اطلاعات این شهر در برنامه استفاده شده است و قابل حذف نمی باشد");

        await _context.SaveChangesAsync();
    }
}
