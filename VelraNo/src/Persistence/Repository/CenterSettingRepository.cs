/*
 * Reads per-center settings rows, with each query narrowed to one center through FilterCenter and
 * returning the first match or null when none exists.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository
{
    public class CenterSettingRepository(ApplicationDbContext context) : ICenterSettingRepository
    {
        /// <summary>
        /// A split query loads Office and Clinic in separate SQL statements instead of one joined
        /// result.
        /// </summary>
        public async Task<CenterSetting?> GetCenterSetting(BaseCenterDto centerInfo)
            => await context.CenterSettings
                .Include(x => x.Office)
                .Include(x => x.Clinic)
                .FilterCenter(centerInfo)
                .AsNoTracking()
                .AsSplitQuery()
                .FirstOrDefaultAsync();

        /// <summary>
        /// Office and clinic ids are compared directly, so a null argument matches rows whose
        /// column is null; returns null when no row matches.
        /// </summary>
        public async Task<int?> GetNewPriceForTreatmentPeriodAfterHowManyDays(int? officeId, int? clinicId) => await context.CenterSettings
            .Where(x => x.OfficeId == officeId && x.ClinicId == clinicId)
            .Select(x => x.UseNewPriceForTreatmentPeriodAfterHowManyDays)
            .FirstOrDefaultAsync();

        public async Task<List<ReceptionReceiptSetting>?> GetReceptionReceipt(BaseCenterDto centerInfo) => await context.CenterSettings
            .FilterCenter(centerInfo)
            .Select(x => x.ReceptionReceipt)
            .AsNoTracking()
            .FirstOrDefaultAsync();
    }
}
