/*
 * Checks whether an education record with a given Id exists, using the injected
 * ApplicationDbContext.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.Helpers;
using DNTPersianUtils.Core;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Security.Claims;
using VelraNo.Shared;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;

namespace VelraNo.Infrastructure.Services
{
    public class EducationService : Application.Contracts.Services.Common.ITransientDependency, IEducationService
    {
        private readonly ApplicationDbContext context;

        public EducationService(ApplicationDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// AnyAsync runs an existence query without loading the row. No center filter is applied
        /// here, unlike the report setting lookups.
        /// </summary>
        public async Task<bool> IsExist(int educationId)
        {
            return await context.Educations.AnyAsync(x => x.Id == educationId);
        }
    }
}
