/*
 * Manages reason-for-reference records for the caller's center through an EF Core context, with
 * AutoMapper converting between request DTOs, the entity and response DTOs. Each read, update and
 * delete first asks the center service for the current center and narrows the query with
 * FilterCenter, so records of other centers act as missing. IsExistAsync has no such filter.
 * Creation runs in a database transaction so that the inserted entity and its custom-id record
 * commit together. The listing ranks reasons by how often one doctor's receptions used them for
 * drug prescribing.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.DTOs.Responses.ReasonForReference;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;
    public class ReasonForReferenceService : IReasonForReferenceService, IScopedDependency
    {
        #region fields
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        private readonly ICenterService _centerService;
        private readonly ICustomIdService _customIdService;
        #endregion

        #region ctor
        public ReasonForReferenceService(ApplicationDbContext context, IMapper mapper, ICenterService centerService, ICustomIdService customIdService)
        {
            _context = context;
            _mapper = mapper;
            _centerService = centerService;
            _customIdService = customIdService;
        }

        #endregion

        #region services
        public async Task<ReasonForReference> AddAsync(ReasonForReferenceDto createReasonForReferenceDto)
        {
            Ensure.ArgumentNotNull(createReasonForReferenceDto, nameof(createReasonForReferenceDto));
            // SaveChangesAsync must run inside this transaction before the custom-id call, because
            // reason.Id is only generated by that save. If the custom-id step throws, the
            // transaction is disposed without a commit and the insert is rolled back.
            using var transaction = await _context.Database.BeginTransactionAsync();
            {
                var centerBaseDto = _centerService.GetCenterId();

                var reason = _mapper.Map<ReasonForReference>(createReasonForReferenceDto);
                // The current center is passed to SetCenter before the insert.
                reason.SetCenter(centerBaseDto);

                _context.ReasonForReferences.Add(reason);
                await _context.SaveChangesAsync();

                await _customIdService.AddNewReasonForReferenceCustomIdAsync(new GetCustomIdObj(reason.Id));
                await transaction.CommitAsync();

                return reason;
            }
        }

        public async Task UpdateAsync(ReasonForReferenceDto editReasonForReferenceDto)
        {
            Ensure.ArgumentNotNull(editReasonForReferenceDto, nameof(editReasonForReferenceDto));
            var centerBaseDto = _centerService.GetCenterId();

            // An id that belongs to another center is not matched here, so it raises the same
            // BadRequestException as an id that does not exist.
            var currentReasonForReference = await _context.ReasonForReferences.FilterCenter(centerBaseDto)
                .FirstOrDefaultAsync(x => x.Id == editReasonForReferenceDto.Id);
            if (currentReasonForReference == null)
            {
                throw new BadRequestException("اطلاعات علت مراجعه یافت نشد");
            }
            // Mapping onto the tracked instance, rather than into a new entity, lets
            // SaveChangesAsync write the changes as an update of the existing row.
            _mapper.Map(editReasonForReferenceDto, currentReasonForReference);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<ReasonForReferenceForResponse>> GetReasonForReferencesAsync(int? doctorId, string name)
        {
            var centerBaseDto = _centerService.GetCenterId();
            var list = _context.ReasonForReferences.FilterCenter(centerBaseDto)
                .AsQueryable();

            if (!string.IsNullOrWhiteSpace(name))
            {
                // The title filter is added to the query before it runs, so it is applied together
                // with the center filter.
                list = list.Where(x => x.Title.Contains(name));
            }

            // This query has no center filter. It yields one id per reception of the given doctor
            // that used a reason for prescribing, so a repeated id means repeated use.
            var usedReasons = await _context.Receptions
                .Where(x => x.DoctorId == doctorId && x.UsedReasonForReferenceIdForPrescribeDrug != null)
                .Select(x => x.UsedReasonForReferenceIdForPrescribeDrug.Value).ToListAsync();

            var reasonForReferenceForResponses = _mapper.Map<List<ReasonForReferenceForResponse>>(await list.AsNoTracking().ToListAsync());
            // Example: usedReasons [3, 5, 3] gives groups 3→2 and 5→1. Reason 3 gets UsageCount 2,
            // reason 5 gets 1, and every other reason keeps the value it had after mapping.
            var groups = usedReasons.GroupBy(x => x).ToList();
            foreach (var item in reasonForReferenceForResponses)
            {
                var findUsageCountInfo = groups.FirstOrDefault(x => x.Key == item.Id);

                if (findUsageCountInfo != null)
                {
                    item.UsageCount = findUsageCountInfo.Count();
                }
            }

            // OrderByDescending is a stable sort, so reasons with equal counts keep the order in
            // which they were loaded.
            return reasonForReferenceForResponses.OrderByDescending(x=>x.UsageCount).ToList();
        }

        public async Task<ReasonForReferenceForResponse> GetReasonForReferenceAsync(int id)
        {
            var centerBaseDto = _centerService.GetCenterId();

            var currentReasonForReference = await _context.ReasonForReferences.FilterCenter(centerBaseDto)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (currentReasonForReference == null)
            {
                throw new BadRequestException("اطلاعات علت مراجعه یافت نشد");
            }
            return _mapper.Map<ReasonForReferenceForResponse>(currentReasonForReference);
        }

        public async Task DeleteAsync(int id)
        {
            var centerBaseDto = _centerService.GetCenterId();

            // Both collections are loaded so that the usage check below can see the related
            // patients and receptions.
            var currentReasonForReference = await _context.ReasonForReferences.FilterCenter(centerBaseDto)
                .Include(x => x.Patients)
                .Include(x => x.Receptions)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (currentReasonForReference == null)
            {
                throw new BadRequestException("اطلاعات علت مراجعه یافت نشد");
            }

            // Removal happens only when no patient and no reception refers to the reason.
            // Otherwise the method throws before SaveChangesAsync, and nothing is changed.
            if (!currentReasonForReference.Patients.Any() && !currentReasonForReference.Receptions.Any())
            {
                _context.ReasonForReferences.Remove(currentReasonForReference);
            }
            else
            {
                throw new BadRequestException("اطلاعات این علت مراجعه در برنامه استفاده شده است و قابل حذف نمی باشد");
            }
            await _context.SaveChangesAsync();
        }

        public async Task<bool> IsExistAsync(int reasonForReferenceId)
        {
            // Without FilterCenter, this returns true for a matching id in any center.
            return await _context.ReasonForReferences.AnyAsync(x => x.Id == reasonForReferenceId);
        }
        #endregion
    }
