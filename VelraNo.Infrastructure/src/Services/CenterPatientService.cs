/*
 * Links patients to a clinic or office through CenterPatient rows, moves them between patient
 * groups, and clears the center's cached patient key. AddPatientToCenterAsync is the only method
 * here that creates links, and ToggleAsync and UpdateGroupAsync call it when the patient is not
 * yet linked. Those two and GetAsync take the center from ICenterService.GetCenterId, while
 * AddPatientToCenterAsync takes it from its DTO. Each new link also writes a log entry through
 * IAlbenorLogService, optionally inside a transaction started here. None of the other methods here
 * call InvalidateGetPatientCache.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterPatient;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class CenterPatientService(
    ApplicationDbContext context,
    IAlbenorLogService log,
    IHttpContextAccessor httpContextAccessor,
    ICenterService centerService,
    ICacheKeyService cacheKeyService,
    ICacheService cacheService)
    : ICenterPatientService, IScopedDependency
{
    /// <summary>
    /// With useTransaction false, no transaction is started here. The insert and the log write then
    /// run in whatever transaction the context already has, if any.
    /// </summary>
    public async Task AddPatientToCenterAsync(AddCenterPatientDto addCenterPatientDto, bool useTransaction = true)
    {
        Ensure.ArgumentNotNull(addCenterPatientDto, nameof(addCenterPatientDto));
        // A patient already linked under the DTO's center, as filtered by FilterCenter, makes the
        // method return quietly without error or log.
        if (await context.CenterPatients.FilterCenter(addCenterPatientDto)
                .AnyAsync(x => x.PatientId == addCenterPatientDto.PatientId))
            return;

        // With a ClinicId, an existing link to that clinic throws. Without one, the check matches
        // on OfficeId only.
        if (addCenterPatientDto.ClinicId.HasValue)
        {
            if (await context.CenterPatients.AnyAsync(x =>
                    x.PatientId == addCenterPatientDto.PatientId && x.ClinicId == addCenterPatientDto.ClinicId))
            {
                throw new BadRequestException("این بیمار در این مرکز قبلا به ثبت رسیده است");
            }
        }
        else
        {
            if (await context.CenterPatients.AnyAsync(x =>
                    x.PatientId == addCenterPatientDto.PatientId && x.OfficeId == addCenterPatientDto.OfficeId))
            {
                throw new BadRequestException("این بیمار در این مرکز قبلا به ثبت رسیده است");
            }
        }

        IDbContextTransaction transaction = null;
        if (useTransaction)
            transaction = await context.Database.BeginTransactionAsync();
        if (addCenterPatientDto.GroupId.HasValue)
        {
            // AllAsync is true when no group of the center has the given Id. That includes a
            // center with no groups at all, so the group is rejected.
            var groupAny = await context.PatientGroups.FilterCenter(addCenterPatientDto)
                .AllAsync(x => x.Id != addCenterPatientDto.GroupId);
            if (groupAny)
                throw new BadRequestException("کد گروه بیماران صحیح نمی باشد");
        }

        // The creator is the user of the current HTTP request, so this needs an HttpContext with
        // an authenticated identity.
        await context.CenterPatients.AddAsync(new CenterPatient
        {
            PatientId = addCenterPatientDto.PatientId,
            ClinicId = addCenterPatientDto.ClinicId,
            OfficeId = addCenterPatientDto.OfficeId,
            CreatorId = httpContextAccessor.HttpContext.User.Identity.GetUserId(),
            GroupId = addCenterPatientDto.GroupId
        });
        // The link is saved before logging, so both writes fall inside the same transaction when
        // one was started.
        await context.SaveChangesAsync();
        //ثبت لاگ
        await log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.AssignPatientToCenterOrDoctor,
            PatientId = addCenterPatientDto.PatientId,
            ClinicId = addCenterPatientDto.ClinicId,
            OfficeId = addCenterPatientDto.OfficeId
        });
        // Only a transaction started here is committed and disposed; a caller's transaction is
        // left alone.
        if (transaction != null)
        {
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }
    }

    /// <summary>
    /// Removes by key with no center filter and no log entry.
    /// </summary>
    public async Task RemoveCenterPatientAsync(int id)
    {
        var data = await context.CenterPatients.FindAsync(id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        context.CenterPatients.Remove(data);
        await context.SaveChangesAsync();
    }

    public async Task ToggleAsync(int patientId)
    {
        var center = centerService.GetCenterId();
        // The default group is the center's group with the lowest Id. With groups 12 and 15 it is
        // 12, and with none FirstOrDefaultAsync yields 0, which throws.
        var patientGroupId = await context.PatientGroups.FilterCenter(center)
            .OrderBy(x => x.Id)
            .Select(x => x.Id)
            .FirstOrDefaultAsync();
        if (patientGroupId <= 0)
        {
            throw new BadRequestException("پیش فرض گروه بیماران تنظیم نشده است");
        }

        // An unlinked patient is added in the default group, and a linked patient's link is
        // deleted.
        var isExist = await context.CenterPatients.FilterCenter(center).AnyAsync(x => x.PatientId == patientId);
        if (!isExist)
            await AddPatientToCenterAsync(new AddCenterPatientDto()
            {
                PatientId = patientId,
                ClinicId = center.ClinicId,
                OfficeId = center.OfficeId,
                GroupId = patientGroupId
            });
        else
        {
            var data = await context.CenterPatients.FilterCenter(center).FirstAsync(x => x.PatientId == patientId);
            context.CenterPatients.Remove(data);
            await context.SaveChangesAsync();
        }
    }

    public async Task UpdateGroupAsync(int patientId, int groupId)
    {
        var center = centerService.GetCenterId();
        // The target group must belong to the current center.
        var isExistGroup = await context.PatientGroups.FilterCenter(center).AnyAsync(x => x.Id == groupId);
        if (!isExistGroup)
        {
            throw new BadRequestException("گروه بیماران موجود نیست");
        }

        var isExist = await context.CenterPatients.FilterCenter(center).AnyAsync(x => x.PatientId == patientId);
        if (!isExist)
        {
            await AddPatientToCenterAsync(new AddCenterPatientDto()
            {
                PatientId = patientId,
                ClinicId = center.ClinicId,
                OfficeId = center.OfficeId,
                GroupId = groupId
            });
        }

        // This reads the link again, whether it already existed or was just added above, and sets
        // its group before saving.
        var data = await context.CenterPatients.FilterCenter(center).FirstAsync(x => x.PatientId == patientId);
        data.GroupId = groupId;
        await context.SaveChangesAsync();
    }

    public async Task<CenterPatient> GetAsync(int patientId)
    {
        var center = centerService.GetCenterId();

        // Ordering by Id makes the lowest-Id link the one returned, and null is returned when the
        // patient is not linked.
        return await context.CenterPatients
            .FilterCenter(center)
            .OrderBy(x => x.Id)
            .FirstOrDefaultAsync(x => x.PatientId == patientId);
    }
    public void InvalidateGetPatientCache()
    {
        var center = centerService.GetCenterId();
        // The cache key is built from the current center, so only that center's cached patient
        // entry is cleared.
        var cacheKey = cacheKeyService.GetPatientsDefaultCacheKey(center);
        cacheService.Clear(cacheKey);
    }

}
