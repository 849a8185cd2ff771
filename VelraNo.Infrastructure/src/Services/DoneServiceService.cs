/*
 * Changes the state of done services (performed services attached to a reception) for the caller's
 * clinic and office. It books a retreatment debt for a doctor's paid share, moves lab statuses in
 * bulk with a status log per affected row, edits comments and records a sample's lab result. Every
 * lookup is filtered by the ClinicId and OfficeId that ICenterService returns, so a record from
 * another center is treated as not found. Bulk status changes go straight to the database through
 * ExecuteUpdateAsync, while logs and fee rows are added to the context and written by
 * SaveChangesAsync; the optional transaction keeps both together.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Holds no state beyond its injected context and services; each method reads the center once
    /// at its start and uses it for every query and every row it writes.
    /// </summary>
    public class DoneServiceService : IDoneServiceService, IScopedDependency
    {
        #region Constructors

        public DoneServiceService(ApplicationDbContext context, ICenterService centerService, IUserService userService)
        {
            _context = context;
            _centerService = centerService;
            _userService = userService;
        }

        #endregion

        /// <summary>
        /// Finds the doctor's share row in DoneServiceUsers by id and doctor within the center; an
        /// unknown row, or one already flagged, throws BadRequestException. When nothing was paid
        /// to the doctor, the method returns without setting the flag, so the row can still be
        /// retreated later. Otherwise it books a DoctorFee with the paid amount negated (500000
        /// paid becomes PaidAmount -500000).
        /// </summary>
        public async Task RetreatmentAsync(RetreatmentRequestDto request)
        {
            var centerInfo = _centerService.GetCenterId();
            var doneService = await _context.DoneServiceUsers.FirstOrDefaultAsync(x => x.DoneService.Reception.ClinicId == centerInfo.ClinicId
            && x.DoneService.Reception.OfficeId == centerInfo.OfficeId && x.Id == request.DoneServiceId && x.DoctorId == request.DoctorId);
            if (doneService == null)
            {
                throw new BadRequestException("خدمت مورد نظر یافت نشد");
            }
            if (doneService.IsRetreatment)
            {
                throw new BadRequestException("عملیات درمان مجدد قبلا برای این خدمت انجام شده است");
            }
            if (doneService.PaidToUserAmount == 0)
            {
                return;
            }
            var donefee = new DoctorFee()
            {
                DoctorId = request.DoctorId,
                Description = "بدهی پزشک جهت درمان مجدد",
                PaidAmount = -doneService.PaidToUserAmount,
            };
            // The flag is set on the tracked entity, so the single SaveChangesAsync below stores
            // it together with the fee, and a second call stops at the IsRetreatment check.
            doneService.IsRetreatment = true;
            // The fee gets the same center that was used for the lookup.
            donefee.SetCenter(centerInfo);

            _context.DoctorFees.Add(donefee);
            await _context.SaveChangesAsync();
        }

        #region Methods

        /// <summary>
        /// Applies request.StatusId to each item's done service and logs every change with the same
        /// timestamp, user and isAutomated value. With useTransaction set to false, no transaction
        /// is opened here, so a caller that already holds one on this context can include this work
        /// in it; the catch then only rethrows.
        /// </summary>
        public async Task UpdateStausAsync(UpdateDoneServiceStausDto request, int? departmentId = null, bool isAutomated=false, bool useTransaction=true)
        {
            // Null when useTransaction is false. Await using disposes the transaction on exit,
            // which rolls back anything not yet committed.
            await using var transaction = useTransaction?await _context.Database.BeginTransactionAsync():null;
            try
            {
                var centerInfo = _centerService.GetCenterId();
                var userId = _userService.CurrentUserId();
                // One timestamp for the whole call keeps StatusChangedAt and the log CreateDate
                // equal across the batch.
                var now = DateTime.Now;
                foreach (var item in request.Items)
                {
                    var ids = new List<int>() { item.DoneServiceId };
                    // The widening depends on the item's own StatusId, not on request.StatusId.
                    if (item.StatusId == LabTestStatus.Answered)
                    {
                        if (await _context.ServiceDetails.AnyAsync(x => x.ParentId == item.ServiceId))
                        {
                            // For a profile (a service with child services), every child done
                            // service under the same reception gets the status instead of only the
                            // requested id.
                            ids = await _context.DoneServices.Where(x => x.ReceptionId == item.ReceptionId && x.CenterServiceDetail.ServiceDetail.ParentId == item.ServiceId).Select(x => x.Id).ToListAsync();
                        }
                    }
                    // Statuses are read before any update for this item. If the profile query
                    // finds no rows, ids is empty, ids.Any() skips the cancel guard, and the inner
                    // loop changes nothing for this item.
                    var statusIds = await _context.DoneServices.Where(x => ids.Contains(x.Id)).Select(x => x.StatusId).ToListAsync();
                    var isDeletedAll = statusIds.All(x => x == null || x == LabTestStatus.PendingSampling);
                    // Cancelling is allowed only while no affected service has been sampled
                    // (no status yet or PendingSampling). Otherwise the method returns without saving, so histories
                    // queued for earlier items are dropped.
                    if (request.StatusId == LabTestStatus.Canceled && ids.Any() && !isDeletedAll)
                    {
                        return;
                    }
                    foreach (var id in ids)
                    {
                        // ExecuteUpdateAsync writes to the database right away instead of waiting for
                        // SaveChanges, so the transaction is what keeps it together with the
                        // histories.
                        await _context.DoneServices.Where(x =>
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Id == id &&
                        x.ReceptionId == item.ReceptionId
                        ).ExecuteUpdateAsync(x => x
                            .SetProperty(d => d.StatusId, request.StatusId)
                            .SetProperty(d => d.StatusChangedAt, now)
                            .SetProperty(d => d.StatusChangerUserId, userId));
                        // The log is only tracked here and reaches the database at the final
                        // SaveChangesAsync. If request.StatusId is null, .Value throws
                        // InvalidOperationException and control passes to the catch.
                        _context.DoneServiceStatusLogs.Add(new DoneServiceStatusLog()
                        {
                            CreateDate = now, CreatorId = userId, IsAutomated = isAutomated, ClinicId = centerInfo.ClinicId, OfficeId = centerInfo.OfficeId,
                            DoneServiceId = id,
                            Status = request.StatusId.Value
                        });
                    }
                }
                // Cancelling also soft-deletes the patient payments linked to the requested done
                // services. Only the items' own ids inside the center are used here, not the
                // profile children found above.
                if (request.StatusId == LabTestStatus.Canceled)
                {
                    var requestedIds = request.Items.Select(x => x.DoneServiceId).ToList();
                    var centerDoneServiceIds = await _context.DoneServices.Where(x =>
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        requestedIds.Contains(x.Id)
                        ).Select(x => x.Id).ToListAsync();
                    // Boxed to object[] because ExecuteSqlRawAsync takes its parameter values as
                    // params object[].
                    var doneServiceIds = centerDoneServiceIds.Cast<object>().ToArray();
                    if (doneServiceIds.Any())
                    {
                        // Builds positional placeholders, so three ids give {0},{1},{2}. EF turns
                        // each one into a database parameter, and the id values never go into the
                        // SQL text.
                        var parameterNames = string.Join(',', doneServiceIds.Select((x, index) => "{" + index + "}"));
                        // Raw SQL runs at once on the context's connection, inside the transaction
                        // when one was opened.
                        await _context.Database.ExecuteSqlRawAsync(@"
UPDATE [dbo].[PatientPays]
   SET [IsDeleted] = 1
 WHERE RelationEntityName= 'DoneService' and RelationEntityId in (Select Id from DoneServices Where Id in (" + parameterNames + ") )", 
 doneServiceIds);
                    }

                }
                // Writes the tracked status logs. The commit comes only after the raw updates and
                // the logs have all succeeded.
                await _context.SaveChangesAsync();
                if (transaction != null) await transaction.CommitAsync();
            }
            catch
            {
                // Undoes the ExecuteUpdateAsync and raw SQL changes already run. When no
                // transaction was opened, those changes stay.
                if (transaction != null) await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Replaces the comment of one done service in the caller's center; an unknown id, or one
        /// outside the center, throws BadRequestException. The request's Comment is stored as
        /// given, null included.
        /// </summary>
        public async Task UpdateCommentAsync(UpdateDoneServiceCommentDto request)
        {
            var centerInfo = _centerService.GetCenterId();
            var doneService = await _context.DoneServices.Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId && x.Id == request.Id).FirstOrDefaultAsync();
            if (doneService == null)
            {
                throw new BadRequestException("اطلاعات خدمت ارائه شده یافت نشد");
            }
            doneService.Comment = request.Comment;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Records the lab's verdict on one sample (a lab done service in the caller's center): a
        /// result moves it to Answered with its submitter, no result to RepeatRequired; the abnormal
        /// flag is kept either way. Only a settled reception (Balance at or below zero) takes it.
        /// </summary>
        public async Task UpdateResultForPaid(int sampleId, bool result, bool isAbnormal)
        {
            var centerInfo = _centerService.GetCenterId();
            // Reception is included because its Balance is checked next.
            var doneService = await _context.DoneServices.Include(x => x.Reception).FirstOrDefaultAsync(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId && x.Id == sampleId);
            if (doneService == null)
            {
                throw new BadRequestException("اطلاعات خدمت ارائه شده یافت نشد");
            }
            if (doneService.Reception.Balance > 0)
            {
                throw new BadRequestException("پذیرش مورد نظر هنوز تسویه نشده است");
            }
            var userId = _userService.CurrentUserId();
            var now = DateTime.Now;
            // Both outcomes set the change time and changer. The submitter fields are set only
            // when there is a result, so RepeatRequired keeps any earlier submitter.
            doneService.StatusId = result ? LabTestStatus.Answered : LabTestStatus.RepeatRequired;
            doneService.StatusChangedAt = now;
            doneService.StatusChangerUserId = userId;
            doneService.IsAbnormal = isAbnormal;
            if (result)
            {
                doneService.ResultSubmitterUserId = userId;
                doneService.ResultSubmittedAt = now;
            }
            // Unlike the bulk path, IsAutomated is left at its default here.
            _context.DoneServiceStatusLogs.Add(new DoneServiceStatusLog()
            {
                CreateDate = now, CreatorId = userId, ClinicId = centerInfo.ClinicId, OfficeId = centerInfo.OfficeId,
                DoneServiceId = doneService.Id,
                Status = doneService.StatusId.Value
            });
            await _context.SaveChangesAsync();
        }

        #endregion

        #region Dependencies

        /// <summary>
        /// Set only in the constructor; every method reads and saves through this one context.
        /// </summary>
        private readonly ApplicationDbContext _context;
        private readonly ICenterService _centerService;
        private readonly IUserService _userService;

        #endregion
    }
}
