/*
 * Maintains a disease list in which each disease may point to a parent disease through ParentId,
 * using IMapper to convert between DTOs and Disease entities. Add and update reject a ParentId
 * that matches no existing disease. Update loads the tracked entity and maps the DTO onto it.
 * Listing can filter by a name fragment and includes each disease's Child. Delete refuses a
 * disease that patient records still reference.
 */
namespace VelraNo.Infrastructure.Services;

public class DiseaseService(ApplicationDbContext context, IMapper mapper) : IDiseaseService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;

    public async Task AddDiseaseAsync(AddDiseaseDto addDiseaseDto)
    {
        Ensure.ArgumentNotNull(addDiseaseDto, nameof(addDiseaseDto));

        if (addDiseaseDto.ParentId != null)
        {
            // AllAsync is true when no row has this id, which includes an empty table, so an
            // unknown parent is rejected.
            if (
                await _context.Diseases.AllAsync(x => x.Id != addDiseaseDto.ParentId)
            )
                throw new BadRequestException("کد والد صحیح نمی باشد");
        }

        var info = _mapper.Map<Disease>(addDiseaseDto);

        await _context.Diseases.AddAsync(info);

        await _context.SaveChangesAsync();
    }

    public async Task UpdateDiseaseAsync(UpdateDiseaseDto updateDiseaseDto)
    {
        Ensure.ArgumentNotNull(updateDiseaseDto, nameof(updateDiseaseDto));

        if (updateDiseaseDto.ParentId != null)
        {
            if (
                await _context.Diseases.AllAsync(x => x.Id != updateDiseaseDto.ParentId)
            )
                throw new BadRequestException("کد والد صحیح نمی باشد");
        }

        var info = await _context.Diseases.FindAsync(updateDiseaseDto.Id);

        if (info == null)
            throw new BadRequestException("اطلاعات بیماری خاص یافت نشد");

        // Mapping onto the entity returned by FindAsync means SaveChangesAsync updates that
        // existing row instead of inserting a new one.
        _mapper.Map(updateDiseaseDto, info);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetDiseasesAsync(string name)
    {
        var query = _context.Diseases.AsQueryable();

        // A null, empty or whitespace name skips filtering and returns every disease.
        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.Name.Contains(name));
        }

        // Child is loaded so the mapping can read it. AsNoTracking suits this read-only result.
        var response = await query.Include(x => x.Child).AsNoTracking().ToListAsync();

        return _mapper.Map<IEnumerable<SelectListResponseDto>>(response);
    }

    public async Task DeleteDiseaseAsync(int id)
    {
        // PatientDiseases is loaded only so the Any check below can tell whether any patient uses
        // this disease.
        var info = await _context.Diseases.Include(x => x.PatientDiseases).FirstOrDefaultAsync(x => x.Id == id);

        if (info == null)
            throw new BadRequestException("اطلاعات بیماری خاص یافت نشد");

        if (info.PatientDiseases.Any())
            throw new BadRequestException("این بیماری خاص در اطلاعات بیماران استفاده شده است و قابل حذف نمی باشد");

        _context.Diseases.Remove(info);

        await _context.SaveChangesAsync();
    }
}
