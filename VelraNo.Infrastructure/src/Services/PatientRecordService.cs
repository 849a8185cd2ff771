/*
 * Builds a paged patient history as loosely typed rows, one per reception of the requested patient
 * in the current center, newest first. Each row starts with fixed reception fields and is then
 * widened with vital-sign and text-laboratory columns named by the doctor's patient-record
 * setting, which are read from entity properties through reflection. Vital signs and laboratory
 * values are tied to a reception by patient, doctor and calendar day, not by a key. When a setting
 * exists, the result also carries label maps that the client can use as column headers.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PatientRecord;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class PatientRecordService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    : IPatientRecordService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly ICenterService _centerService = centerService;
    private readonly IMapper _mapper = mapper;

    /// <summary>
    /// Runs several queries on one context: the receptions page, the setting, queue membership, and
    /// then two lookups per reception. The caller's PatientId and DoctorId drive all of them.
    /// </summary>
    public async Task<PagedList<Dictionary<string, object?>>> GetAsync(GetPatientRecordParams request)
    {
        // The same center id is passed to every FilterCenter call below, so receptions, settings
        // and queue entries are all read for one center.
        var requestCenterId = _centerService.GetCenterId();
        var query = _context.Receptions
            .Include(x => x.Doctor)
            .ThenInclude(x => x.User)
            .FilterCenter(requestCenterId);

        // Only this page of receptions is loaded, so every later per-row lookup is bounded by
        // PageSize.
        var receptions = await query
            .Where(x => x.PatientId == request.PatientId)
            .OrderByDescending(x => x.ReceptionDate)
            .ToPagedList<Domain.Entities.Reception, Application.DTOs.Requests.Reception.ReceptionForPatientRecordResponse>(
                _mapper.ConfigurationProvider,
                request.PageNumber,
                request.PageSize);

        // The setting is chosen by the requested DoctorId, not by each reception's doctor, so one
        // column layout applies to every row.
        var patientRecordSetting = await _context.PatientRecordSettings
            .FilterCenter(requestCenterId)
            .Where(c => c.DoctorId == request.DoctorId)
            .Select(c => new
            {
                c.LaboratoryGroupId,
                c.VitalSignFields,
                c.TextLaboratoryFields,
            })
            .FirstOrDefaultAsync();

        var receptionIds = receptions.List.Select(x => x.Id).ToList();

        // A reception counts as in the queue when it has a waiting visit whose VisitState is
        // false. Filtering by the page's ids keeps the list small enough for the per-row Any
        // check.
        var existInQueueReceptionIds = await _context.WaitingVisits
            .FilterCenter(requestCenterId)
            .Where(x => !x.VisitState && receptionIds.Contains(x.ReceptionId))
            .Select(x => x.ReceptionId)
            .ToListAsync();

        var listData = new List<Dictionary<string, object?>>();
        foreach (var receptionItem in receptions.List)
        {
            // These keys are always present. Dynamic fields written later use the entity property
            // name as the key, so a matching name would overwrite one of these entries.
            var data = new Dictionary<string, object?>
            {
                {"receptionId", receptionItem.Id},
                {"insuranceName", receptionItem.InsuranceName},
                {"receptionistName", receptionItem.ReceptionistName},
                {"customId", receptionItem.CustomId},
                {"receptionDate", receptionItem.ReceptionDate},
                {"existInQueue",existInQueueReceptionIds.Any(receptionId => receptionId == receptionItem.Id)},
                {"doctorFullName", receptionItem.DoctorFullName},
                {"nextVisitDate", receptionItem.NextVisitDate},
                {"nextVisitDateComment", receptionItem.NextVisitDateComment},
            };

            // Matches on the date part of CreateDate against the reception day. With no ordering,
            // any one vital-sign record from that day may be the one returned.
            var vitalSigns = await _context.VitalSigns
                .FirstOrDefaultAsync(x =>
                    x.PatientId == request.PatientId &&
                    x.DoctorId == request.DoctorId &&
                    x.CreateDate.Date == receptionItem.ReceptionDate.Date
            );
            // Vital-sign columns are added only when both a record for that day and a setting
            // exist. Otherwise the row keeps only its fixed fields.
            if (vitalSigns is not null && patientRecordSetting is not null)
            {
                foreach (var field in patientRecordSetting.VitalSignFields)
                {
                    // A configured name that is not a VitalSign property is skipped silently. For
                    // example, fields ["Height","Pulse"] add data["Height"] and data["Pulse"] with
                    // that record's values.
                    var property = typeof(Domain.Entities.VitalSign).GetProperty(field);
                    if (property is not null)
                    {
                        data[field] = property.GetValue(vitalSigns);
                    }
                }
            }

            // Laboratory columns depend on the setting naming a laboratory group. The group must
            // also belong to the requested doctor through LaboratoryGroup.DoctorId.
            if (patientRecordSetting?.LaboratoryGroupId is not null)
            {
                var laboratory = await _context.TextLaboratoryValue
                        .FirstOrDefaultAsync(x => x.LaboratoryGroupId == patientRecordSetting.LaboratoryGroupId
                             && x.PatientId == request.PatientId
                             && x.LaboratoryGroup.DoctorId == request.DoctorId
                             && x.CreateDate.Date == receptionItem.ReceptionDate.Date
                         );
                if (laboratory is not null)
                {
                    foreach (var field in patientRecordSetting.TextLaboratoryFields)
                    {
                        // Same reflection rule as for vital signs: each name that resolves to a
                        // TextLaboratoryValue property becomes a key holding that property's
                        // value.
                        var property = typeof(Domain.Entities.TextLaboratoryValue).GetProperty(field);
                        if (property is not null)
                        {
                            data[field] = property.GetValue(laboratory);
                        }
                    }
                }
            }

            listData.Add(data);
        }

        // The pagination comes unchanged from the reception query, so totals and page counts
        // describe receptions, not the reshaped rows.
        var result = new PagedList<Dictionary<string, object?>>();
        result.Pagination = receptions.Pagination;
        result.List = listData;


        // Without a setting, ExtraData is left unset and the client gets only the rows.
        if (patientRecordSetting is not null)
        {
            var extraData = new Dictionary<string, string>();
            if (patientRecordSetting.LaboratoryGroupId is not null)
            {
                // Maps each parameterNValue key to the group's label for that parameter. If no
                // label row exists, FirstOrDefaultAsync yields null and extraData becomes null.
                extraData = await _context.TextLaboratoryLabel
                .Where(x => x.LaboratoryGroupId == patientRecordSetting.LaboratoryGroupId)
                .Select(x => new Dictionary<string, string>
                {
                    {"parameter1Value", x.Parameter1Label},
                    {"parameter2Value", x.Parameter2Label},
                    {"parameter3Value", x.Parameter3Label},
                    {"parameter4Value", x.Parameter4Label},
                    {"parameter5Value", x.Parameter5Label},
                    {"parameter6Value", x.Parameter6Label},
                    {"parameter7Value", x.Parameter7Label},
                    {"parameter8Value", x.Parameter8Label},
                    {"parameter9Value", x.Parameter9Label},
                    {"parameter10Value", x.Parameter10Label},
                    {"parameter11Value", x.Parameter11Label},
                    {"parameter12Value", x.Parameter12Label},
                    {"parameter13Value", x.Parameter13Label},
                    {"parameter14Value", x.Parameter14Label},
                    {"parameter15Value", x.Parameter15Label},
                    {"parameter16Value", x.Parameter16Label},
                    {"parameter17Value", x.Parameter17Label},
                    {"parameter18Value", x.Parameter18Label},
                    {"parameter19Value", x.Parameter19Label},
                    {"parameter20Value", x.Parameter20Label},
                    {"parameter21Value", x.Parameter21Label},
                    {"parameter22Value", x.Parameter22Label},
                    {"parameter23Value", x.Parameter23Label},
                    {"parameter24Value", x.Parameter24Label},
                    {"parameter25Value", x.Parameter25Label},
                    {"parameter26Value", x.Parameter26Label},
                    {"parameter27Value", x.Parameter27Label},
                    {"parameter28Value", x.Parameter28Label},
                    {"parameter29Value", x.Parameter29Label},
                    {"parameter30Value", x.Parameter30Label},
                })
                .FirstOrDefaultAsync();
            }

            var extraLabel = new Dictionary<string, string>();
            if (patientRecordSetting.VitalSignFields is not null)
            {
                // A fixed map from vital-sign property names to display labels, keyed the same way
                // as the dynamic row columns.
                extraLabel = new Dictionary<string, string>
            {
                {"Height","قد"},
                {"Weight","وزن"},
                {"BMI","bmi"},
                {"BloodGlucose","قند خون"},
                {"BodyTemperature","دمای بدن"},
                {"Pulse","نبض"},
                {"Triglyceride","چربی خون"},
                {"BreathingRate","تعداد تنفس"},
                {"AroundTheHead","دور سر"},
                {"Waist","دور کمر"},
                {"DiasBP","diasBP"},
                {"SysBP","sysBP"},
            };
            }
            // Both maps are wrapped in an anonymous object, so its members serialize under the
            // names extraData and extraLabel.
            result.ExtraData = new
            {
                extraData,
                extraLabel,
            };
        }

        return result;
    }
}
