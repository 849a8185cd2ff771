/*
 * Reads CenterServiceDetail rows through one ApplicationDbContext. It offers tracked and untracked
 * lookups by id, a filtered list loaded with insurance, material and tooth data, and projections
 * to ids, titles or a single maximum. The ServiceDetailIds that GetServiceDetailIds returns have
 * the shape GetAutoAddServices matches against parent ids. The class keeps no state besides the
 * context.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class CenterServiceDetailRepository : ICenterServiceDetailRepository
{
    /// <summary>
    /// Every query goes through this single context, so entities tracked by FindById belong to it
    /// and are saved only through it.
    /// </summary>
    ApplicationDbContext _context;

    public CenterServiceDetailRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Returns null when no row has the id.
    /// </summary>
    public async Task<CenterServiceDetail> FindById(int id)
    {
        // FindAsync returns an already tracked entity without a query. GetById is untracked.
        return await _context.CenterServiceDetails.FindAsync(id);
    }

    /// <summary>
    /// Returns null when not found; the entity is detached, so changes made to it are not saved by
    /// this context.
    /// </summary>
    public async Task<CenterServiceDetail> GetById(int id)
    {
        return await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id);
    }

    public async Task<List<CenterServiceDetail>> GetAllByFilter(List<int> commonServiceDetailIds,
        CenterServiceDetailFilterModel model, BaseCenterDto centerInfo)
    {
        // The filtered ThenInclude limits only the loaded custom ids to this clinic and office.
        // Materials are included twice to load both the Material and the Insurance branch. Split
        // queries keep these collections from multiplying rows.
        var query = _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x!.ServiceDetailCustomIds.Where(c =>
                c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.InsuranceFunds)
            .ThenInclude(x => x!.Insurance)
            .Include(x => x.CenterServiceMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Material)
            .Include(x => x.Teeth)
            .Include(x => x.CenterServiceMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Insurance)
            .Where(x => commonServiceDetailIds.Contains(x.ServiceDetailId) && !x.IsDelete)
            .AsSplitQuery();


        // Keeps rows whose fund insurance is the requested one or id 1, and only rows with no
        // contract. Setting InsuranceContractId as well then matches no row, since that filter
        // requires a non-null contract.
        if (model.InsuranceId.HasValue)
            query = query.Where(x => (x.InsuranceFunds.InsuranceId == model.InsuranceId ||
                                      x.InsuranceFunds.InsuranceId == 1) &&
                                     x.InsuranceContractId == null);


        if (model.InsuranceContractId.HasValue)
            query = query.Where(x => x.InsuranceContractId == model.InsuranceContractId);


        if (model.ServiceDetailId.HasValue)
            query = query.Where(x => x.ServiceDetailId == model.ServiceDetailId);

        // Contains becomes a substring match on the title in SQL.
        if (!string.IsNullOrWhiteSpace(model.Title))
            query = query.Where(x => x.ServiceDetail.Title.Contains(model.Title));

        // Unlike the filtered Include above, this Any decides which rows come back: a row stays
        // only if one of its custom ids for this clinic and office equals the requested one.
        if (model.CustomCenterServiceId.HasValue)
            query = query.Where(x =>
                x.ServiceDetail!.ServiceDetailCustomIds!.Any(c => c.CustomId == model.CustomCenterServiceId &&
                    c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId));


        // The enum is compared by its member name as text, so model.ContractType must equal that
        // name exactly.
        if (model.ContractType != null)
            query = query.Where(x =>
                x.InsuranceContractId != null &&
                x.InsuranceContract!.ContractType.ToString() == model.ContractType);

        // جستجو براساس کد تامین اجتماعی
        if (model.TaminSrvCodes.Any())
            query = query.Where(x =>
                x.ServiceDetail.TaminSrvCode != null && model.TaminSrvCodes.Contains(x.ServiceDetail.TaminSrvCode));

        // جستجو براساس گروه
        if (model.ServiceDetailGroupId.HasValue)
            query = query.Where(x =>
                x.ServiceDetail.GroupId != null && x.ServiceDetail.GroupId == model.ServiceDetailGroupId);

        // All filters build up one query, and the database is not read until this call.
        var res = await query.ToListAsync();

        return res;
    }

    public async Task<ServiceDetailModel> GetServiceDetail(int centerServiceDetailId, BaseCenterDto centerInfo)
    {
        // Projects straight to the ServiceDetailId and title without loading entities. Returns
        // null when no row with the id passes FilterCenter.
        return await _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Where(x => x.Id == centerServiceDetailId)
            .Select(x => new ServiceDetailModel(x.ServiceDetailId, x.ServiceDetail.Title))
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Ids with no matching row add nothing to the maximum.
    /// </summary>
    public async Task<int> GetTurnaroundTimeInHours(List<int> centerServiceDetailIds)
    {
        // DefaultIfEmpty makes Max yield null instead of throwing on no rows, so the result is 0.
        // Turnaround times of 24 and 48 give 48.
        return await _context.CenterServiceDetails
            .Where(x => centerServiceDetailIds.Contains(x.Id))
            .Select(x => (int?)x.ServiceDetail.TurnaroundTimeInHours)
            .DefaultIfEmpty()
            .MaxAsync() ?? 0;
    }

    /// <summary>
    /// Input ids with no row are dropped, and output order follows the query, not the input list.
    /// </summary>
    public async Task<List<int>> GetServiceDetailIds(List<int> centerServiceDetailIds)
    {
        // Auto-added child rows are skipped. A ServiceDetailId can repeat.
        return await _context.CenterServiceDetails.Where(x => centerServiceDetailIds.Contains(x.Id) && !x.AutoAddAsChild)
            .Select(x => x.ServiceDetailId)
            .ToListAsync();
    }

    /// <summary>
    /// For parent service 5 and contract 7, this yields ids of auto-added rows whose service has
    /// parent 5 and which are bound to contract 7.
    /// </summary>
    public async Task<List<int>> GetAutoAddServices(List<int> serviceDetailIds, int? insuranceContractId)
    {
        // A null insuranceContractId matches only rows without a contract.
        return await _context.CenterServiceDetails
            .Where(x => x.AutoAddAsChild && x.InsuranceContractId == insuranceContractId &&
                        x.ServiceDetail.ParentId != null && serviceDetailIds.Contains(x.ServiceDetail.ParentId.Value))
            .Select(x => x.Id)
            .ToListAsync();
    }
}
