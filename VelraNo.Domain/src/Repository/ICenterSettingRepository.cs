/*
 * Reads center settings: the full CenterSetting for a center, an optional day count for repricing
 * a treatment period by office or clinic, and the receipt settings.
 */
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface ICenterSettingRepository
{
    Task<CenterSetting> GetCenterSetting(BaseCenterDto centerInfo);
    Task<int?> GetNewPriceForTreatmentPeriodAfterHowManyDays(int? officeId, int? clinicId);
    Task<List<ReceptionReceiptSetting>> GetReceptionReceipt(BaseCenterDto centerInfo);
}
