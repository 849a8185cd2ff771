/*
 * Records which two drugs interfere with each other for a doctor, and reads those pairs back.
 * Adding a pair first checks that the doctor exists. It then stores both drugs as new repository
 * rows through IDrugRepoService, and each of those calls saves on its own. Only after both are
 * saved is a DrugInterference row added that links the two new ids. The read methods look a pair
 * up from either side, and removal deletes only the link row.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Application.DTOs.Requests.DrugInterference;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class DrugInterferenceService : IDrugInterferenceService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IDrugRepoService _drugRepoService;

    public DrugInterferenceService(ApplicationDbContext context, IMapper mapper, IDrugRepoService drugRepoService)
    {
        _context = context;
        _mapper = mapper;
        _drugRepoService = drugRepoService;
    }

    public async Task AddSalamatInterferenceAsync(AddSalamatInterferenceDto addSalamatInterference)
    {
        Ensure.ArgumentNotNull(addSalamatInterference, nameof(addSalamatInterference));
        if (!await _context.Doctors.AnyAsync(x => x.Id == addSalamatInterference.DoctorId))
        {
            throw new BadRequestException("اطلاعات پزشک یافت نشد");
        }

        // Both drug DTOs are stamped with the request's doctor id before they are stored, so the
        // new repository rows belong to the same doctor as the link row.
        addSalamatInterference.DrugInterference.DoctorId = addSalamatInterference.DoctorId;
        addSalamatInterference.SalamatDrug.DoctorId = addSalamatInterference.DoctorId;
        // The first drug's id becomes SalamatDrugRepositoryId and the second's becomes
        // SalamatDrugInterferenceId, so this order decides which side of the pair each drug lands
        // on.
        var drugId = await _drugRepoService.AddSalamatDrugAsync(addSalamatInterference.SalamatDrug);
        var DrugInterferenceId = await _drugRepoService.AddSalamatDrugAsync(addSalamatInterference.DrugInterference);

        await _context.DrugInterferences.AddAsync(new DrugInterference()
        {
            DoctorId = addSalamatInterference.DoctorId,
            SalamatDrugInterferenceId = DrugInterferenceId,
            SalamatDrugRepositoryId = drugId,
        });
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// A drug can sit on either side of a pair, so two queries are run, and each one returns the
    /// opposite drug. The first matches the national number on the interfering side and reports the
    /// repository drug. The second matches it on the repository side and reports the interfering
    /// drug.
    /// </summary>
    public async Task<IEnumerable<DrugInterferenceDto>> GetSalamatDrugInterference(string NationalNumber, int? DrId)
    {
        var x = await _context.DrugInterferences.Where(p => p.DoctorId == DrId && p.SalamatDrugInterference.Nationalnumber == NationalNumber)
            .Select(p => new DrugInterferenceDto()
            {
                Id = p.Id,
                Description = p.Description,
                NationalNumber = p.SalamatDrugRepository.Nationalnumber,
                Title = p.SalamatDrugRepository.Fullname
            }).AsNoTracking().ToListAsync();

        var y = await _context.DrugInterferences.Where(p => p.DoctorId == DrId && p.SalamatDrugRepository.Nationalnumber == NationalNumber)
            .Select(p => new DrugInterferenceDto()
            {
                Id = p.Id,
                Description = p.Description,
                NationalNumber = p.SalamatDrugInterference.Nationalnumber,
                Title = p.SalamatDrugInterference.Fullname
            }).AsNoTracking().ToListAsync();
        // The lists are joined without removing duplicates, so a pair whose two drugs share the
        // national number appears twice.
        x.AddRange(y);

        return x;
    }

    public async Task RemoveSalamatInterferenceAsync(int id)
    {
        // FindAsync looks the row up by primary key. A missing id raises BadRequestException
        // rather than returning.
        var data = await _context.DrugInterferences.FindAsync(id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Only the link row is removed; the two drug repository rows it pointed to stay in place.
        _context.DrugInterferences.Remove(data);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Rows without a repository drug are skipped. Only the repository side is listed and
    /// Description is left unset.
    /// </summary>
    public async Task<IEnumerable<DrugInterferenceDto>> GetAllSalamatDrugInterfrence(int DrId)
    {
        return await _context.DrugInterferences
            .Where(p => p.SalamatDrugRepositoryId != null && p.DoctorId == DrId).Select(p => new DrugInterferenceDto()
            {
                Id = p.Id,
                NationalNumber = p.SalamatDrugRepository.Nationalnumber,
                Title = p.SalamatDrugRepository.Fullname
            }).AsNoTracking().ToListAsync();
    }
}
