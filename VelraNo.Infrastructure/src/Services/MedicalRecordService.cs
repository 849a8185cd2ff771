/*
 * Lets a reviewer approve a reception's medical records and set approved insurance amounts and
 * comments on its done services, and writes one log row for each field that changed.
 * ApproveReceptionAsync loads the reception for the current center and copies its current values
 * into a DTO. It then applies the request and passes both DTOs to TrackChangesAsync, saving
 * everything inside one database transaction. GetChangeLogsAsync reads those log rows back for a
 * reception. The center comes from ICenterService and the acting user from IUserService.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MedicalRecords;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class MedicalRecordService : IMedicalRecordService, IScopedDependency
{
    private ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IUserService _userService;
    
    public MedicalRecordService(ApplicationDbContext context , ICenterService centerService , IUserService userService)
    {
        _context = context;
        _centerService = centerService;
        _userService = userService;
    }

    public async Task ApproveReceptionAsync(ApprovedReceptionByMedicalReportDto request)
    {
        var centerId = _centerService.GetCenterId();
        // DoneServices must be included so that the snapshot and the Find lookup below can see
        // them. FilterCenter limits the search to the current center, so a reception id from
        // another center yields null and a BadRequestException.
        var reception = await _context.Receptions.FilterCenter(centerId).Include(x=>x.DoneServices).FirstOrDefaultAsync(x=>x.Id == request.ReceptionId);

        if (reception == null)
        {
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        }
        
        // Both SaveChangesAsync calls, the one inside TrackChangesAsync and the one below, run
        // inside this transaction. If anything throws before CommitAsync, disposing the
        // uncommitted transaction rolls both back.
        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            var userId = _userService.CurrentUserId();

            // This snapshot must be taken before the entities are changed below. ToArray evaluates
            // the Select now; a deferred Select would read the already updated values and no
            // changes would be found.
            var oldDto = new ApprovedReceptionByMedicalReportDto 
            { 
                ReceptionId = reception.Id,
                IsApproved = reception.IsMedicalRecordsApproved,
                DoneServices = reception.DoneServices.Select(x => new ApprovedReceptionByMedicalReportDto.DoneServiceDetailDto
                {
                    Id = x.Id,
                    ApprovedInsuranceAmount = x.ApprovedInsuranceAmount,
                    ApprovedSupplementInsuranceAmount = x.ApprovedSupplementInsuranceAmount,
                    Comment = x.ApprovedComment
                }).ToArray()
            };

            // Approval is only ever set here. A request with IsApproved false leaves any earlier
            // approval as it is, but still updates the service amounts.
            if (request.IsApproved)
            {
                reception.MedicalRecordsApprovedBy = userId;
                reception.IsMedicalRecordsApproved = true;
                reception.MedicalRecordsApprovalDate = DateTime.Now;
            }

            foreach (var doneService in request.DoneServices)
            {
                // An id that is not among this reception's done services throws mid-loop, before
                // any save. The transaction is never committed, so nothing from this call is
                // persisted.
                var doneServiceEntity = reception.DoneServices.Find(x=>x.Id == doneService.Id);

                if (doneServiceEntity == null)
                {
                    throw new BadRequestException($"اطلاعات خدمت پذیرش با کد {doneService.Id} یافت نشد");
                }

                doneServiceEntity.ApprovedInsuranceAmount = doneService.ApprovedInsuranceAmount;
                doneServiceEntity.ApprovedSupplementInsuranceAmount = doneService.ApprovedSupplementInsuranceAmount;
                doneServiceEntity.ApprovedComment = doneService.Comment;
            }

            // Track changes
            await TrackChangesAsync(request, oldDto, userId);

            // TrackChangesAsync saves on the same context when it has log rows, so the entity
            // edits above may already be written by then. This call writes them when no logs were
            // produced, and the commit makes both visible together.
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();
        }
        finally
        {
            await transaction.DisposeAsync();
        }

    }

    public async Task<IEnumerable<MedicalRecordChangeLogResponse>> GetChangeLogsAsync(int receptionId)
    {
        var centerId = _centerService.GetCenterId();

        // Rows are filtered by center and reception, and ChangedBy is loaded so the mapping can
        // read the user. No ordering is applied.
        var entities = await _context.MedicalRecordLogs.FilterCenter(centerId)
            .Include(x => x.ChangedBy)
            .Where(x=> x.ReceptionId == receptionId)
            .ToListAsync();
        
        return MedicalRecordChangeLogResponse.MapFromEntities(entities);
    }

    /// <summary>
    /// Old and new services are matched by Id. A request service with no match in oldDto, or an old
    /// service missing from the request, produces no row. For example, an amount changing from 100
    /// to 150 gives one row with OldValue "100" and NewValue "150", and a null amount becomes a
    /// null string.
    /// </summary>
    public async Task TrackChangesAsync(ApprovedReceptionByMedicalReportDto newDto, ApprovedReceptionByMedicalReportDto oldDto, int changedById)
    {
        var changes = new List<MedicalRecordLog>();

        // Track Reception level changes
        if (newDto.IsApproved && !oldDto.IsApproved)
        {
            changes.Add(new MedicalRecordLog
            {
                ReceptionId = newDto.ReceptionId,
                PropertyName = nameof(newDto.IsApproved),
                OldValue = oldDto.IsApproved.ToString(),
                NewValue = newDto.IsApproved.ToString(),
                ChangedById = changedById
            });
        }

        // Track DoneService level changes
        foreach (var doneService in newDto.DoneServices)
        {
            var oldDoneService = oldDto.DoneServices.FirstOrDefault(s => s.Id == doneService.Id);
            
            if (oldDoneService != null)
            {
                // ApprovedInsuranceAmount
                if (doneService.ApprovedInsuranceAmount != oldDoneService.ApprovedInsuranceAmount)
                {
                    changes.Add(new MedicalRecordLog
                    {
                        ReceptionId = newDto.ReceptionId,
                        DoneServiceId = doneService.Id,
                        PropertyName = $"{nameof(doneService.ApprovedInsuranceAmount)}",
                        OldValue = oldDoneService.ApprovedInsuranceAmount?.ToString(),
                        NewValue = doneService.ApprovedInsuranceAmount?.ToString(),
                        ChangedById = changedById
                    });
                }
                
                // ApprovedSupplementInsuranceAmount
                if (doneService.ApprovedSupplementInsuranceAmount != oldDoneService.ApprovedSupplementInsuranceAmount)
                {
                    changes.Add(new MedicalRecordLog
                    {
                        ReceptionId = newDto.ReceptionId,
                        DoneServiceId = doneService.Id,
                        PropertyName = $"{nameof(doneService.ApprovedSupplementInsuranceAmount)}",
                        OldValue = oldDoneService.ApprovedSupplementInsuranceAmount?.ToString(),
                        NewValue = doneService.ApprovedSupplementInsuranceAmount?.ToString(),
                        ChangedById = changedById
                    });
                }

                // Comment
                if (doneService.Comment != oldDoneService.Comment)
                {
                    changes.Add(new MedicalRecordLog
                    {
                        ReceptionId = newDto.ReceptionId,
                        DoneServiceId = doneService.Id,
                        PropertyName = $"{nameof(doneService.Comment)}",
                        OldValue = oldDoneService.Comment,
                        NewValue = doneService.Comment,
                        ChangedById = changedById
                    });
                }
            }
        }

        // When there are no changes, nothing is added or saved. All rows from one call share a
        // single CreateDate and get the current center.
        if (changes.Any())
        {
            var now = DateTime.Now;
            changes.ForEach(log => log.CreateDate = now);
            changes.ForEach(log => log.SetCenter(_centerService.GetCenterId()));
            _context.MedicalRecordLogs.AddRange(changes);
            await _context.SaveChangesAsync();
        }
    }
}
