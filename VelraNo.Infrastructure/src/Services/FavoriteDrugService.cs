/*
 * Manages a doctor's favourite drugs as DoctorFavoriteDrug link rows that point to drug repository
 * entries. AddDrugAsync creates each repository entry through IDrugRepoService first, then links
 * the returned ids to the doctor. GetDrugsAsync reads the linked entries back and maps them to
 * DTOs. RemoveDrugAsync deletes the link and then the repository entry.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Favorites;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DoctorFavorites;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

namespace VelraNo.Infrastructure.Services;

public class FavoriteDrugService : IFavoriteDrugService, IScopedDependency
{
    #region Ctor

    private readonly ApplicationDbContext _context;

    private readonly IMapper _mapper;

    private readonly IDrugRepoService _drugRepoService;

    public FavoriteDrugService(ApplicationDbContext context
        , IMapper mapper
        , IDrugRepoService drugRepoService)
    {
        _context = context;
        _mapper = mapper;
        _drugRepoService = drugRepoService;
    }

    #endregion

    #region Public-Memebrs

    public async Task AddDrugAsync(AddSalamatFavoriteDrugDto salamatDrugRepoDto)
    {
        var isDoctorIdExist = await _context.Doctors.AnyAsync(x => x.Id == salamatDrugRepoDto.DoctorId);

        if (!isDoctorIdExist)
        {
            throw new BadRequestException("اطلاعات پزشک یافت نشد");
        }

        // The doctor is checked before the list, so an unknown doctor with an empty list reports
        // the missing doctor.
        if (salamatDrugRepoDto.Drugs == null || !salamatDrugRepoDto.Drugs.Any())
        {
            throw new BadRequestException("لیست دارو ها نمی تواند خالی باشد");
        }

        var repoIds = new List<int>();
        // Each incoming drug is mapped and stored one at a time, and the id returned by
        // AddSalamatDrugAsync is kept in request order. For example, three drugs give three
        // repository ids and, later, three link rows.
        foreach (var item in salamatDrugRepoDto.Drugs.Select(x => _mapper.Map<SalamatDrugRepoDto>(x)))
        {
            var repoId = await _drugRepoService.AddSalamatDrugAsync(item);

            repoIds.Add(repoId);
        }

        // This is a deferred projection; AddRangeAsync enumerates it once to build the link
        // entities.
        var faveDrugs = repoIds.Select(x => new DoctorFavoriteDrug
        {
            DoctorId = salamatDrugRepoDto.DoctorId,
            SalamatDrugRepoId = x,
        });

        await _context.DoctorFavoriteDrugs.AddRangeAsync(faveDrugs);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<SalamatDrugRepoDto>> GetDrugsAsync(int doctorId)
    {
        // Links with a null SalamatDrugRepoId are skipped, and each remaining link is projected to
        // its related repository entry.
        var faveDrugs = await _context.DoctorFavoriteDrugs.Where(x => x.DoctorId == doctorId && x.SalamatDrugRepoId != null)
                            .Select(x => x.SalamatDrugs)
                            .AsNoTracking()
                            .ToListAsync();

        return _mapper.Map<IEnumerable<SalamatDrugRepoDto>>(faveDrugs);
    }

    public async Task RemoveDrugAsync(int id, int doctorId)
    {
        // Here id is the repository drug's Id, not the link row's Id, and the DoctorId filter
        // means a doctor can only remove their own favourite.
        var faveDrug = await _context.DoctorFavoriteDrugs.FirstOrDefaultAsync(x => x.SalamatDrugs.Id == id && x.DoctorId == doctorId);
        if (faveDrug?.SalamatDrugRepoId == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _context.DoctorFavoriteDrugs.Remove(faveDrug);
        await _context.SaveChangesAsync();

        // The link deletion is saved first, so the link no longer references the repository entry
        // when that entry is removed.
        await _drugRepoService.RemoveSalamatDrugAsync(faveDrug.SalamatDrugRepoId.Value);
    }

    #endregion
}
