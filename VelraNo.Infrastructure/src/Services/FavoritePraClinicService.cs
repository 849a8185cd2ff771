/*
 * Records, lists and deletes a doctor's favourite paraclinic entries, kept as two parallel sets
 * named Tamin and Salamat. Adding maps each request item to a repository DTO and stores it through
 * IParaClinicRepoService to get an id. It then writes one DoctorFavoriteParaClinic link row per
 * id, holding the doctor id and that id in the set's own column. Listing and removal pick a set by
 * which repo-id column is non-null on the link row. Each method ends with a single
 * SaveChangesAsync on the injected context.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Application.DTOs.Requests.Favorites;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Domain.Entities.DoctorFavorites;

namespace VelraNo.Infrastructure.Services;

public class FavoritePraClinicService : IFavoritePraClinicService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IParaClinicRepoService _paraClinicRepoService;

    public FavoritePraClinicService(ApplicationDbContext context, IMapper mapper,
        IParaClinicRepoService paraClinicRepoService)
    {
        _context = context;
        _mapper = mapper;
        _paraClinicRepoService = paraClinicRepoService;
    }

    #region AddTaminParaClinic
    /// <summary>
    /// ثبت اطلاعات پاراکلینیک تامین اجتماعی
    /// </summary>
    public async Task AddTaminParaClinicAsync(AddTaminFavoriteParaclinicDto taminParaClinicRepoDto)
    {
        // The doctor check runs before the list check, so an unknown doctor id reports the doctor
        // error even when the list is also empty.
        Ensure.ArgumentNotNull(taminParaClinicRepoDto, nameof(taminParaClinicRepoDto));

        var doctor = await _context.Doctors.AnyAsync(x => x.Id == taminParaClinicRepoDto.DoctorId);
        if (!doctor)
        {
            throw new BadRequestException("اطلاعات پزشک یافت نشد");
        }

        if (taminParaClinicRepoDto.Paraclinics == null || !taminParaClinicRepoDto.Paraclinics.Any())
        {
            throw new BadRequestException("لیست خدمات نمی تواند خالی باشد");
        }

        var repoIds = new List<int>();

        // Select is lazy, so each item is mapped only when the loop below reaches it.
        var paraclinics = taminParaClinicRepoDto.Paraclinics.Select(
            item => _mapper.Map<TaminParaClinicRepoDto>(item));

        // Items are stored one at a time in input order. If a call throws, no link rows are added,
        // because AddRangeAsync has not run yet.
        foreach (var repo in paraclinics)
        {
            int repoId = await _paraClinicRepoService.AddTaminParaClinicAsync(repo);
            repoIds.Add(repoId);
        }

        // For example, two items whose repo calls return 7 and 9 give two link rows for the
        // doctor, with TaminParaClinicRepoId 7 and 9 and SalamatParaClinicRepoId left unset.
        var userFavParaclinics = repoIds.Select(x => new DoctorFavoriteParaClinic()
        {
            DoctorId = taminParaClinicRepoDto.DoctorId,
            TaminParaClinicRepoId = x
        });

        await _context.DoctorFavoriteParaClinics.AddRangeAsync(userFavParaclinics);
        await _context.SaveChangesAsync();
    }

    #endregion

    #region GetTaminParaClinic

    /// <summary>
    /// دریافت اطلاعات لیست پاراکلینیک های تامین اجتماعی برای کاربر جاری
    /// </summary>
    public async Task<IEnumerable<TaminParaClinicRepoDto>> GetTaminParaClinicsAsync(int doctorId)
    {
        // Gets an empty list when the doctor has no Tamin rows. The filter on
        // TaminParaClinicRepoId leaves out Salamat link rows, whose Tamin column is null.
        var taminParaClinics = await _context.DoctorFavoriteParaClinics
                                                .Where(x => x.DoctorId == doctorId && x.TaminParaClinicRepoId != null)
                                                .Select(x => x.TaminParaClinics)
                                                .ToListAsync();

        var res = _mapper.Map<IEnumerable<TaminParaClinicRepoDto>>(taminParaClinics);
        return res;
    }

    #endregion

    #region RemoveTaminParaClinic
    /// <summary>
    /// حذف اطلاعات پاراکلینیک مورد علاقه
    /// </summary>
    public async Task RemoveTaminParaClincAsync(int id, int doctorId)
    {

        // The id is matched against the linked Tamin item's Id, not the link row's own key. The
        // doctor filter limits the match to that doctor's rows.
        var tamnParaclinic = await _context.DoctorFavoriteParaClinics.FirstOrDefaultAsync(x => x.TaminParaClinics.Id == id
                                                                                           && x.DoctorId == doctorId);
        var repoId = tamnParaclinic?.TaminParaClinicRepoId;

        // repoId is null both when no row matched and when the matched row has no Tamin id, so
        // both cases give the same error.
        if (repoId == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Remove only marks the link row; it is deleted at the SaveChangesAsync below, which runs
        // after the repo item removal call.
        _context.DoctorFavoriteParaClinics.Remove(tamnParaclinic!);
        await _paraClinicRepoService.RemoveTaminParaClinicAsync(repoId.Value);
        await _context.SaveChangesAsync();
    }

    #endregion

    #region AddSalamatParaClinic

    /// <summary>
    /// ثبت پاراکلینیک تامین سلامت برای کاربر جاری
    /// </summary>
    public async Task AddSalamatParaClinicAsync(AddSalamatFavoriteParaclinicDto salamatParaClinicRepoDto)
    {
        // The checks and order follow the Tamin add method, with Salamat DTOs and the Salamat repo
        // call.
        Ensure.ArgumentNotNull(salamatParaClinicRepoDto, nameof(salamatParaClinicRepoDto));

        var doctor = await _context.Doctors.AnyAsync(x => x.Id == salamatParaClinicRepoDto.DoctorId);
        if (!doctor)
        {
            throw new BadRequestException("اطلاعات پزشک یافت نشد");
        }

        if (salamatParaClinicRepoDto.Paraclinics == null || !salamatParaClinicRepoDto.Paraclinics.Any())
        {
            throw new BadRequestException("لیست خدمات نمی تواند خالی باشد");
        }

        var repoIds = new List<int>();

        var paraclinics = salamatParaClinicRepoDto.Paraclinics.Select(
            item => _mapper.Map<SalamatParaClinicRepoDto>(item));

        foreach (var repo in paraclinics)
        {
            int repoId = await _paraClinicRepoService.AddSalamatParaClinicAsync(repo);
            repoIds.Add(repoId);
        }

        // Each link row sets only SalamatParaClinicRepoId, which is how the Salamat list and
        // removal methods find it.
        var userFavParaclinics = repoIds.Select(x => new DoctorFavoriteParaClinic()
        {
            DoctorId = salamatParaClinicRepoDto.DoctorId,
            SalamatParaClinicRepoId = x
        });

        await _context.DoctorFavoriteParaClinics.AddRangeAsync(userFavParaclinics);
        await _context.SaveChangesAsync();
    }

    #endregion

    #region GetSalamatParaClinic

    /// <summary>
    /// دریافت لیست پاراکلینیک های مورد علاقه تامین سلامت برای کاربر جاری
    /// </summary>
    public async Task<IEnumerable<SalamatParaClinicRepoDto>> GetSalamatParaClinicsAsync(int doctorId)
    {
        // AsNoTracking fits here because the loaded items are only mapped to DTOs and never
        // changed.
        var salamatParaClinics = await _context.DoctorFavoriteParaClinics
                                                .Where(x => x.DoctorId == doctorId && x.SalamatParaClinicRepoId != null)
                                                .Select(x => x.SalamatParaClinics)
                                                .AsNoTracking()
                                                .ToListAsync();

        var res = _mapper.Map<IEnumerable<SalamatParaClinicRepoDto>>(salamatParaClinics);
        return res;
    }

    #endregion

    #region RemoveSalamatParaClinics

    /// <summary>
    /// حذف اطلاعات پاراکلینیک مورد علاقه
    /// </summary>
    public async Task RemoveSalamatParaClinicsAsync(int id, int doctorId)
    {
        // The match is on the linked Salamat item's Id plus the doctor id, the same way as the
        // Tamin removal.
        var tamnParaclinic = await _context.DoctorFavoriteParaClinics.FirstOrDefaultAsync(x => x.SalamatParaClinics.Id == id
                                                                                           && x.DoctorId == doctorId);
        var repoId = tamnParaclinic?.SalamatParaClinicRepoId;

        if (repoId == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // The link row is deleted at SaveChangesAsync, after the repo service has been asked to
        // remove the Salamat item.
        _context.DoctorFavoriteParaClinics.Remove(tamnParaclinic!);
        await _paraClinicRepoService.RemoveSalamatParaClinicAsync(repoId.Value);
        await _context.SaveChangesAsync();
    }

    #endregion
}
