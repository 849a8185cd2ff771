/*
 * Serves the fixed list of lab test statuses, each with its id, name and color, as select-list
 * items. The data comes from LaboratoryHelper.LabTesStatus, not from the database.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoneServiceStatus;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.Linq;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.Services
{
    public class DoneServiceStatusService : IDoneServiceStatusService, IScopedDependency
    {
        #region Constructors

        public DoneServiceStatusService(ApplicationDbContext context, ICenterService centerService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs synchronously and builds a new list on every call, so a caller can change the list
        /// without affecting the helper's source.
        /// </summary>
        public IEnumerable<DoneServiceStatusSelectListDto> GetSelectListAsync()
        {
            return LaboratoryHelper.LabTesStatus.Select(x=>new DoneServiceStatusSelectListDto() { Id = x.Id, Name = x.Name,Color=x.Color }).ToList();
        }
        #endregion  
    }
}
