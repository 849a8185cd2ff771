/*
 * Records a text note against a physiotherapy treatment period, stamping it with the id of the
 * user on the current HTTP request. The note is saved at once and the saved entity is returned to
 * the caller.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.TreatmentPeriodLog;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;


namespace VelraNo.Infrastructure.Services
{
    public class TreatmentPeriodLogService : ITreatmentPeriodLogService, IScopedDependency
    {
        #region Ctor
        private readonly ApplicationDbContext _context;
        /// <summary>
        /// Supplies the current request's user, which AddAsync reads as the note's creator.
        /// </summary>
        private readonly IHttpContextAccessor _contextAccessor;

        public TreatmentPeriodLogService(ApplicationDbContext context,
            IHttpContextAccessor contextAccessor)
        {
            _context = context;
            _contextAccessor = contextAccessor;
        }
        #endregion

        #region Add
        public async Task<TreatmentPeriodLog> AddAsync(AddTreatmentPeriodLogDto addTreatmentPeriodLogDto)
        {
            Ensure.ArgumentNotNull(addTreatmentPeriodLogDto, nameof(addTreatmentPeriodLogDto));

            // Reads HttpContext.User on every call, so AddAsync needs an active HTTP request with
            // an authenticated identity.
            var data = new TreatmentPeriodLog
            {
                Text = addTreatmentPeriodLogDto.Text,
                TreatmentPeriodId = addTreatmentPeriodLogDto.TreatmentPeriodId,
                CreatorId = _contextAccessor.HttpContext.User.Identity.GetUserId(),
            };
            await _context.TreatmentPeriodLogs.AddAsync(data);
            // Saving before returning lets the caller read the stored entity, including its key,
            // straight away.
            await _context.SaveChangesAsync();
            return data;
        }
        #endregion
    }
}
