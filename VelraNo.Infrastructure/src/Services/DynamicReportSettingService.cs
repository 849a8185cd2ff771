/*
 * Stores, edits and reads report layout settings for the center returned by
 * ICenterService.GetCenterId(). Create and update turn the request's column tree of up to three
 * levels into entity objects, numbering them by position, and save through ApplicationDbContext.
 * Each read or update looks the record up through FilterCenter with that same center id, so
 * callers pass only the setting Id or the report type. The read path maps the entity back into a
 * CreateDynamicReportSettingDto without the generated Ids, so the edit payload and the read
 * payload share one shape.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DynamicReportSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared;
using RestSharp;
using System.Security;
using VelraNo.Application.DTOs.Requests.DynamicReport;

namespace VelraNo.Infrastructure.Services
{
    public class DynamicReportSettingService : Application.Contracts.Services.Common.IScopedDependency, IDynamicReportSettingService
    {
        private readonly ApplicationDbContext context;
        private readonly ICenterService _centerService;
        public DynamicReportSettingService(ApplicationDbContext context, ICenterService centerService)
        {
            this.context = context;
            _centerService = centerService;
        }

        public async Task CreateAsync(CreateDynamicReportSettingDto request)
        {
            var center = _centerService.GetCenterId();
            // Ids are taken from list position, not from the request, starting at 1 at each level
            // and restarting under each parent. For example, two columns whose second has three
            // children give column Ids 1, 2 and child Ids 1, 2, 3. The third level copies only
            // ColumnType, Text and Values. Every Children list at the first two levels must be
            // non-null, since Select on a null list throws ArgumentNullException.
            var newDat = new DynamicReportSetting
            {
                Title = request.Title,
                ReportType = request.ReportType,
                ReportTitle = request.ReportTitle,
                DoctorIds = request.DoctorIds,
                Columns = request.Columns.Select((x,i)=> new DynamicReportSettingDataHeadType
                {
                    Id = i+1,
                    ColumnType = x.ColumnType,
                    Values = x.Values,
                    Text = x.Text,
                    Children = x.Children.Select((c, index)=> new DynamicReportSettingDataChildType
                    {
                        Id = index+1,
                        ColumnType = c.ColumnType,
                        Values = c.Values,
                        Text = c.Text,
                        CalculationType = c.CalculationType,
                        Disable = c.Disable,
                        Section = c.Section,
                        Children = c.Children.Select((ch,cIndex)=> new DynamicReportSettingDataChildType
                        {
                            Id = cIndex + 1,
                            ColumnType = ch.ColumnType,
                            Text = ch.Text,
                            Values = ch.Values,
                        }).ToList()
                    }).ToList()
                }).ToList()
            };
            // The center is set before Add, so the row is saved with the current center and the
            // FilterCenter lookups in the other methods can find it.
            newDat.SetCenter(center);
            context.DynamicReportSettings.Add(newDat);
            await context.SaveChangesAsync();
        }

        public async Task UpdateAsync(UpdateDynamicReportSettingDto request)
        {
            var center = _centerService.GetCenterId();
            // FilterCenter is applied before the Id match, so an Id stored under another center is
            // treated the same as an Id that does not exist.
            var data = await context.DynamicReportSettings.FilterCenter(center)
                .FirstOrDefaultAsync(x => x.Id == request.Id);
            // A missing record is an error here, while GetAsync returns an empty DTO in the same
            // case.
            if (data == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }
            data.ReportTitle = request.ReportTitle;
            data.Title = request.Title;
            data.ReportType = request.ReportType;
            data.DoctorIds = request.DoctorIds;
            // The whole column tree is replaced rather than merged, so columns left out of the
            // request are dropped and Ids are renumbered from 1 by position, just as in
            // CreateAsync, with the same non-null Children rule.
            data.Columns = request.Columns.Select((x,i) => new DynamicReportSettingDataHeadType
            {
                Id = i+1,
                ColumnType = x.ColumnType,
                Values = x.Values,
                Text = x.Text,
                Children = x.Children.Select((c,index) => new DynamicReportSettingDataChildType
                {
                    Id = index+1,
                    ColumnType = c.ColumnType,
                    Values = c.Values,
                    Text = c.Text,
                    CalculationType = c.CalculationType,
                    Disable = c.Disable,
                    Section = c.Section,
                    Children = c.Children.Select((ch,cIndex) => new DynamicReportSettingDataChildType
                    {
                        Id = cIndex + 1,
                        ColumnType = ch.ColumnType,
                        Values = ch.Values,
                        Text = ch.Text,
                    }).ToList()
                }).ToList()
            }).ToList();

            // Only the tracked entity loaded above is changed. Nothing is added or attached, so
            // SaveChangesAsync writes the new values over that row.
            await context.SaveChangesAsync();
        }

        public async Task<CreateDynamicReportSettingDto> GetAsync(int id)
        {
            var center = _centerService.GetCenterId();
            var data = await context.DynamicReportSettings.FilterCenter(center)
                .FirstOrDefaultAsync(x => x.Id == id);
            // A missing or out-of-center Id gives a DTO with default values instead of an
            // exception, so callers cannot tell it apart from an empty setting without checking
            // its fields.
            if (data == null)
            {
                return new CreateDynamicReportSettingDto();
            }

            // The null-conditional Select keeps a null Children list as null instead of throwing.
            // The generated Ids are not copied into the DTO.
            return new CreateDynamicReportSettingDto
            {
                Title = data.Title,
                ReportType = data.ReportType,
                ReportTitle = data.ReportTitle,
                DoctorIds = data.DoctorIds,
                Columns = data.Columns.Select(x => new CreateDynamicReportSettingDto.DynamicReportSettingDataHeadType
                {
                    ColumnType = x.ColumnType,
                    Values = x.Values,
                    Text = x.Text,
                    Children = x.Children?.Select(c => new CreateDynamicReportSettingDto.DynamicReportSettingDataChildType
                    {
                        ColumnType = c.ColumnType,
                        Values = c.Values,
                        Text = c.Text,
                        CalculationType = c.CalculationType,
                        Disable = c.Disable,
                        Section = c.Section,
                        Children = c.Children?.Select(ch => new CreateDynamicReportSettingDto.DynamicReportSettingDataChildType
                        {
                            ColumnType = ch.ColumnType,
                            Values = ch.Values,
                            Text = ch.Text,
                        }).ToList()
                    }).ToList()
                }).ToList()
            };
        }

        public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(AppEnums.DynamicReportType type)
        {
            var center = _centerService.GetCenterId();
            // The select list is filtered by center and report type and projected to Id and Title
            // inside the query. It returns an empty list when nothing matches.
            var data = await context.DynamicReportSettings.FilterCenter(center).Where(x => x.ReportType == type)
                .Select(x => new SelectListItemDto
                {
                    Id = x.Id,
                    Title = x.Title
                }).ToListAsync();
            return data;
        }
    }
}
