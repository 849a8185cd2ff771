/*
 * Reads and stages changes to done-service records in EF Core through a single shared
 * ApplicationDbContext. Add and Remove only stage entities on the context, and none of these
 * methods calls SaveChanges. Most reads select by reception id, done-service id or attendance id,
 * and most use AsNoTracking, so the entities they return are detached.
 * UpdateDoneServiceUserShareAsync instead writes straight to the database with ExecuteUpdateAsync.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class DoneServiceRepository : IDoneServiceRepository
{
    /// <summary>
    /// Every method uses this context, so staged adds and removals reach the database only when the
    /// same context instance is saved.
    /// </summary>
    private ApplicationDbContext _context;
    public DoneServiceRepository(ApplicationDbContext context)
    {
        _context = context;
    }
    /// <summary>
    /// Only marks the entity as Added. No SQL runs until SaveChanges is called on the shared
    /// context.
    /// </summary>
    public void Add(DoneService doneService)
    {
        _context.DoneServices.Add(doneService);
    }

    public void Add(IEnumerable<DoneService> doneService)
    {
        _context.DoneServices.AddRange(doneService);
    }
    /// <summary>
    /// Marks each item as Deleted. Untracked items are attached first, so entities loaded with
    /// AsNoTracking can still be removed here.
    /// </summary>
    public void Remove(List<DoneService> items)
    {
        _context.DoneServices.RemoveRange(items);
    }

    /// <summary>
    /// Loads the full service graph for a reception. The filtered include keeps only
    /// ServiceDetailCustomIds whose clinic and office both match baseCenterDto. AsSplitQuery sends
    /// a separate SQL query for each included collection rather than one large join. Repeated
    /// Include chains such as UsedMaterials are merged by EF, and results are untracked, so edits
    /// to them are not saved unless the entities are attached again.
    /// </summary>
    public async Task<List<DoneService>> GetDoctorDoneServicesByReceptionIdAsync(int receptionId, BaseCenterDto baseCenterDto)
    {
        return await _context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.Galleries)
            .AsNoTracking()
            .Include(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds
                .Where(c => c.ClinicId == baseCenterDto.ClinicId && c.OfficeId == baseCenterDto.OfficeId))
            .Include(x => x.UsedDevices)
            .ThenInclude(x => x.ServiceDevice)
            .Include(x => x.CenterServiceDetail)
            .ThenInclude(x => x.Teeth)
            .Include(x => x.BodyOrgans)
            .ThenInclude(x => x.BodyOrgan)
            .Include(x => x.GeneralHealthInformation)
            .ThenInclude(x => x.Attribute)
            .Include(x => x.Drugs)
            .Include(x => x.CenterServiceDetail.ServiceDetail)
            .Include(x => x.UsedMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Material)
            .Include(x => x.UsedMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Material.MaterialGroup)
            .Include(x => x.UsedMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Insurance)
            .Include(x => x.CenterServiceDetail.InsuranceFunds)
            .ThenInclude(x => x.Insurance)
            .Include(x => x.Steps)
            .ThenInclude(x => x.ServiceDetailStep)
            .Include(x => x.DoneServiceUsers)
            .ThenInclude(x => x.Assistant)
            .Include(x => x.DoneServiceUsers)
            .ThenInclude(x => x.Doctor.User)
            .Include(x => x.CenterServiceDetail.ServiceDetail.SupplementContractServices)
            .Where(x => x.ReceptionId == receptionId)
            .AsSplitQuery()
            .ToListAsync();
    }

    /// <summary>
    /// Loads direct child collections with only one nested level, Galleries with Histories, plus
    /// StatusLogs, which the doctor query does not load. Results are untracked.
    /// </summary>
    public async Task<List<DoneService>> GetOldServices(int receptionId)
    {
        return await _context.DoneServices
            .Include(x => x.Galleries)
            .ThenInclude(x => x.Histories)
            .Include(x => x.UsedMaterials)
            .Include(x => x.DoneServiceUsers)
            .Include(x => x.UsedDevices)
            .Include(x => x.BodyOrgans)
            .Include(x => x.Drugs)
            .Include(x => x.GeneralHealthInformation)
            .Include(x => x.Steps)
            .Include(x => x.StatusLogs)
            .AsNoTracking()
            .AsSplitQuery()
            .Where(x => x.ReceptionId == receptionId)
            .ToListAsync();
    }

    /// <summary>
    /// This query is tracked, so changes made to the returned entity are saved with the context. It
    /// returns null when no row has the id.
    /// </summary>
    public async Task<DoneService> GetWithReception(int id)
    {
        return await _context.DoneServices.Include(x => x.Reception)
            .FirstOrDefaultAsync(x => x.Id == id);
    }

    /// <summary>
    /// Projects straight into ReceptionServiceModel, so only these columns plus the joined
    /// ReceptionDate are read. The constructor argument order must match the model's parameters.
    /// </summary>
    public async Task<List<ReceptionServiceModel>> GetByReceptionId(int receptionId)
    {
        return await _context.DoneServices
        .AsNoTracking()
        .Where(x => x.ReceptionId == receptionId)
        .AsSplitQuery()
        .Select(x => new ReceptionServiceModel(x.Reception.ReceptionDate, x.Id, x.Comment, x.DiffAmount,x.CenterDiscount,x.InsuranceContractDiscount,x.ServiceDiscount
            ,x.Discount, x.Count, x.UnitCost, x.ServiceCost,x.ServiceDiffPrice,x.PatientShare,x.ToothNumber
            ,x.CenterServiceDetailId,x.ToothLocation,x.TreatmentPeriodServiceId,x.SupplementInsuranceShareAmount
            ,x.ToothType,x.InsuranceShareAmount))
        .ToListAsync();
    }

    /// <summary>
    /// Returns null when no done service has this id.
    /// </summary>
    public async Task<Domain.Entities.Departments.Department> GetDepartmentAsync(int doneServiceId)
    {
        return await _context.DoneServices
            .Where(x => x.Id == doneServiceId)
            .Select(x => x.Reception.Department)
            .FirstOrDefaultAsync();
    }

    public async Task<ShiftTime> GetShiftTimeAsync(int doneServiceId)
    {
        return await _context.DoneServices
            .Where(x => x.Id == doneServiceId)
            .Select(x => x.Reception.ShiftTime)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Starts from the receptions of the attendance and flattens their DoneServices with
    /// SelectMany, so services from every matching reception end up in one list.
    /// </summary>
    public async Task<List<DoneService>> GetByAttendanceIdAsync(int attendanceId)
    {
        return await _context.Receptions
            .Where(x=>x.AttendanceId == attendanceId)
            .Include(x=>x.DoneServices)
            .ThenInclude(x=>x.DoneServiceUsers)
            .ThenInclude(x => x.Doctor.User)
            .Include(x=>x.DoneServices)
            .ThenInclude(x=>x.DoneServiceUsers)
            .ThenInclude(x => x.Assistant)
            .Include(x=>x.DoneServices)
            .ThenInclude(x=>x.CenterServiceDetail.ServiceDetail.DoctorCenterServices)
            .Include(x=>x.DoneServices)
            .ThenInclude(x=>x.CenterServiceDetail.ServiceDetail.AssistantCenterServices)
            .Include(x=>x.DoneServices)
            .ThenInclude(doneService => doneService.Reception)
            .AsNoTracking()
            .SelectMany(x => x.DoneServices)
            .ToListAsync();
    }

    /// <summary>
    /// Runs one UPDATE on the matching DoneServiceUsers rows without loading them. The update
    /// bypasses the change tracker, so already tracked entities keep their old values. When
    /// doctorId is null, EF translates the comparison to IS NULL and matches rows that have no
    /// doctor.
    /// </summary>
    public async Task UpdateDoneServiceUserShareAsync(int doneServiceId, int? doctorId, int? assistantId, long userShareAmount, long centerShareAmount, decimal userPercent)
    {
        var rows = await _context.DoneServiceUsers
            .Where(x => x.DoneServiceId == doneServiceId && x.DoctorId == doctorId)
            .ExecuteUpdateAsync(s => s
                .SetProperty(x => x.AssistantId, assistantId)
                .SetProperty(x => x.UserShareAmount, userShareAmount)
                .SetProperty(x => x.CenterShareAmount, centerShareAmount)
                .SetProperty(x => x.UserPercent, userPercent)
            );
    }

    /// <summary>
    /// Despite the name, this returns the differential services of the reception and not a boolean.
    /// The list is empty when there are none.
    /// </summary>
    public async Task<List<DoneService>> AnyDifferentialResultAsync(int receptionId)
    {
        return await _context.DoneServices.AsNoTracking()
            .Where(x => x.ReceptionId == receptionId && x.CenterServiceDetail.ServiceDetail.IsDifferential)
            .ToListAsync();
    }
}
