/*
 * Adds, edits, lists and deletes para-clinic report settings for a clinic or office. Adding or
 * updating is refused when another row already has the same Module, ClinicId and OfficeId, and
 * BadRequestException is thrown. The primary-constructor parameters context and mapper are shared
 * by every method, and each write is saved before the method returns.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting;
using VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class CenterParaClinicReportSettingService(ApplicationDbContext context,IMapper mapper) : ICenterParaClinicReportSettingService, IScopedDependency
{
    public async Task<CeneterParaClinicReportSetting> AddAsync(AddCenterParaClinicReportSettingDto addCenterParaClinicReportSetting)
    {
        Ensure.ArgumentNotNull(addCenterParaClinicReportSetting, nameof(addCenterParaClinicReportSetting));
        // The duplicate test compares Module, ClinicId and OfficeId together. Under EF Core's
        // default null semantics, a null id in the DTO matches rows where that id is null.
        if (await context.CenterParaClinicReportSettings.AnyAsync(x =>
                x.Module == addCenterParaClinicReportSetting.Module &&
                x.ClinicId == addCenterParaClinicReportSetting.ClinicId &&
                x.OfficeId == addCenterParaClinicReportSetting.OfficeId))
        {
            throw new BadRequestException("این تنظیمات قبلا در سامانه ثبت شده است. از بخش ویرایش اقدام نمایید");
        }
        var data = mapper.Map<CeneterParaClinicReportSetting>(addCenterParaClinicReportSetting);
        await context.CenterParaClinicReportSettings.AddAsync(data);
        await context.SaveChangesAsync();
        // The entity is returned after SaveChangesAsync, so any key the database generated is
        // already filled in.
        return data;
    }

    public async Task UpdateAsync(UpdateCenterParaClinicReportSettingDto updateCenterParaClinicReport)
    {
        Ensure.ArgumentNotNull(updateCenterParaClinicReport, nameof(updateCenterParaClinicReport));
        // The row is loaded tracked, so the mapping below becomes an UPDATE when saved.
        var data = await context.CenterParaClinicReportSettings.FirstOrDefaultAsync(x =>
            x.Id == updateCenterParaClinicReport.Id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        
        // The row's own Id is excluded. Resaving row 3 unchanged passes, but giving it the Module,
        // ClinicId and OfficeId of row 8 throws.
        if (await context.CenterParaClinicReportSettings.AnyAsync(x=> x.Id != updateCenterParaClinicReport.Id && x.Module == updateCenterParaClinicReport.Module &&
                                                                      x.ClinicId == updateCenterParaClinicReport.ClinicId && x.OfficeId == updateCenterParaClinicReport.OfficeId))
        {
            throw new BadRequestException("این تنظیمات قبلا در سامانه ثبت شده است");
        }

        mapper.Map(updateCenterParaClinicReport, data);
        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetCenterParaClinicReportSettingResponse>> GetAsync(
        BaseCenterDto baseCenterDto)
    {
        Ensure.ArgumentNotNull(baseCenterDto, nameof(baseCenterDto));
        // Both ids must match exactly, so a request with ClinicId null and OfficeId 4 gets only
        // the rows whose ClinicId is null and whose OfficeId is 4.
        var result = await context.CenterParaClinicReportSettings.Where(x =>
            x.ClinicId == baseCenterDto.ClinicId && x.OfficeId == baseCenterDto.OfficeId).ToListAsync();
        return mapper.Map<IEnumerable<GetCenterParaClinicReportSettingResponse>>(result);
    }

    public async Task DeleteAsync(int id)
    {
        // A missing id throws instead of deleting nothing.
        var data = await context.CenterParaClinicReportSettings.FirstOrDefaultAsync(x => x.Id == id);
        if (data is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }
        context.CenterParaClinicReportSettings.Remove(data);
        await context.SaveChangesAsync();
    }
}
