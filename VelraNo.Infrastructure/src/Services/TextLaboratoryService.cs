/*
 * Manages per-doctor text laboratory groups and the records that hang off each group: one label
 * row and one normal-range row, both keyed by LaboratoryGroupId, plus the value rows entered for
 * patients. Group create and update save the group first, then upsert its label and normal-range
 * rows through the same public upsert methods that callers can also use on their own. Value rows
 * are added, read, edited and deleted separately, and adding one also writes a log entry through
 * IAlbenorLogService. GetTextLaboratoryGroupValues pairs a value row with a label row to give
 * label-to-value text.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.TextLaboratory;
using VelraNo.Application.DTOs.Responses.TextLaboratory;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Scoped service, so one instance and one ApplicationDbContext serve each scope; every write here
/// goes through that shared context.
/// </summary>
public class TextLaboratoryService : ITextLaboratoryService, IScopedDependency
{
    #region constructor

    private ApplicationDbContext _context;
    private IMapper _mapper;
    /// <summary>
    /// Used only by AddTextLaboratoryValuesAsync.
    /// </summary>
    private readonly IAlbenorLogService _log;

    public TextLaboratoryService(ApplicationDbContext context, IMapper mapper, IAlbenorLogService log)
    {
        _context = context;
        _mapper = mapper;
        _log = log;
    }

    #endregion

    #region TextLaboratory

    public async Task AddTextLaboratoryGroupAsync(AddTextLaboratoryGroupDto addTextLaboratoryGroupDto)
    {
        Ensure.ArgumentNotNull(addTextLaboratoryGroupDto, nameof(addTextLaboratoryGroupDto));

        var data = _mapper.Map<TextLaboratoryGroup>(addTextLaboratoryGroupDto);

        // The group is saved before its child rows so that data.Id holds the key they will point
        // at.
        await _context.TextLaboratoryGroup.AddAsync(data);
        await _context.SaveChangesAsync();

        // Each child step calls SaveChangesAsync on its own, so if the label or range step throws,
        // the group row saved above stays in place.
        if (addTextLaboratoryGroupDto.Labels != null)
        {
            // Any group id the caller put on the label DTO is replaced by the id of the group just
            // created.
            addTextLaboratoryGroupDto.Labels.LaboratoryGroupId = data.Id;
            await UpdateTextLaboratoryLabelsAsync(addTextLaboratoryGroupDto.Labels);
        }

        if (addTextLaboratoryGroupDto.NormalRanges != null)
        {
            addTextLaboratoryGroupDto.NormalRanges.LaboratoryGroupId = data.Id;
            await UpdateTextLaboratoryNormalValuesAsync(addTextLaboratoryGroupDto.NormalRanges);
        }
    }

    public async Task UpdateTextLaboratoryAsync(UpdateTextLaboratoryGroupDto updateTextLaboratoryGroupDto)
    {
        Ensure.ArgumentNotNull(updateTextLaboratoryGroupDto, nameof(updateTextLaboratoryGroupDto));

        // FindAsync returns a tracked entity, so mapping onto it and saving writes the changed
        // columns back.
        var data = await _context.TextLaboratoryGroup.FindAsync(updateTextLaboratoryGroupDto.Id);

        if (data == null)
        {
            // A missing group id stops here, before the label and normal-range rows are touched.
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        _mapper.Map(updateTextLaboratoryGroupDto, data);

        await _context.SaveChangesAsync();

        if (updateTextLaboratoryGroupDto.Labels != null)
        {
            // The label and range rows are upserted against the stored group's id, not against any
            // id carried inside those DTOs.
            updateTextLaboratoryGroupDto.Labels.LaboratoryGroupId = data.Id;
            await UpdateTextLaboratoryLabelsAsync(updateTextLaboratoryGroupDto.Labels);
        }

        if (updateTextLaboratoryGroupDto.NormalRanges != null)
        {
            updateTextLaboratoryGroupDto.NormalRanges.LaboratoryGroupId = data.Id;
            await UpdateTextLaboratoryNormalValuesAsync(updateTextLaboratoryGroupDto.NormalRanges);
        }
    }

    public async Task<IEnumerable<TextLaboratoryGroupResponse>> GetTextLaboratoriesAsync(int doctorId)
    {
        // Returns an empty list when the doctor has no groups; the rows are read untracked because
        // they are only mapped.
        var data = await _context.TextLaboratoryGroup

            .Where(x => x.DoctorId == doctorId)
            .AsNoTracking().ToListAsync();

        return _mapper.Map<IEnumerable<TextLaboratoryGroupResponse>>(data);
    }

    public async Task DeleteTextLaboratoryAsync(int id)
    {
        // The three collections are loaded so that the check on recorded values and the removal of
        // child rows below can work on them.
        var data = await _context.TextLaboratoryGroup
            .Include(x => x.TextLaboratoryNormalValues)
            .Include(x => x.TextLaboratoryValues)
            .Include(x => x.TextLaboratoryLabels)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        // A group that has even one patient value row is never deleted, so recorded results keep
        // their group.
        if (data.TextLaboratoryValues.Any())
        {
            throw new BadRequestException("آزمایش هایی که برای بیماران به ثبت رسیده اند قابل حذف نمی باشند");
        }

        // Labels and normal ranges are marked for removal together with the group and committed by
        // the single save below, so either all of them are deleted or none are.
        _context.TextLaboratoryLabel.RemoveRange(data.TextLaboratoryLabels);
        _context.TextLaboratoryNormalValue.RemoveRange(data.TextLaboratoryNormalValues);
        _context.TextLaboratoryGroup.Remove(data);


        await _context.SaveChangesAsync();
    }

    public async Task UpdateTextLaboratoryLabelsAsync(TextLaboratoryGroupLabelDto textLaboratoryGroupLabelDto)
    {
        Ensure.ArgumentNotNull(textLaboratoryGroupLabelDto, nameof(textLaboratoryGroupLabelDto));

        // Upsert keyed on LaboratoryGroupId: the first label row for the group is overwritten, and
        // a new row is added only when the group has none.
        var data = await _context.TextLaboratoryLabel
            .FirstOrDefaultAsync(x => x.LaboratoryGroupId == textLaboratoryGroupLabelDto.LaboratoryGroupId);

        if (data == null)
        {
            data = _mapper.Map<TextLaboratoryLabel>(textLaboratoryGroupLabelDto);
            await _context.TextLaboratoryLabel.AddAsync(data);
        }
        else
        {
            _mapper.Map(textLaboratoryGroupLabelDto, data);
        }

        await _context.SaveChangesAsync();
    }

    public async Task<TextLaboratoryGroupLabelDto> GetTextLaboratoryLabelsAsync(int groupId)
    {
        // Reads the first label row for the group and maps it.
        var data = await _context.TextLaboratoryLabel
            .FirstOrDefaultAsync(x => x.LaboratoryGroupId == groupId);

        return _mapper.Map<TextLaboratoryGroupLabelDto>(data);
    }

    public async Task UpdateTextLaboratoryNormalValuesAsync(
        TextLaboratoryGroupNormalValueDto textLaboratoryGroupNormalValueDto)
    {
        Ensure.ArgumentNotNull(textLaboratoryGroupNormalValueDto, nameof(textLaboratoryGroupNormalValueDto));

        // Same upsert as the labels: an existing normal-range row for the group is updated in
        // place, otherwise one is added.
        var data = await _context.TextLaboratoryNormalValue
            .FirstOrDefaultAsync(x => x.LaboratoryGroupId == textLaboratoryGroupNormalValueDto.LaboratoryGroupId);

        if (data == null)
        {
            data = _mapper.Map<TextLaboratoryNormalValue>(textLaboratoryGroupNormalValueDto);
            await _context.TextLaboratoryNormalValue.AddAsync(data);
        }
        else
        {
            _mapper.Map(textLaboratoryGroupNormalValueDto, data);
        }

        await _context.SaveChangesAsync();
    }

    public async Task<TextLaboratoryGroupNormalValueDto> GetTextLaboratoryNormalValuesAsync(int groupId)
    {
        var data = await _context.TextLaboratoryNormalValue
            .FirstOrDefaultAsync(x => x.LaboratoryGroupId == groupId);

        return _mapper.Map<TextLaboratoryGroupNormalValueDto>(data);
    }

    public async Task AddTextLaboratoryValuesAsync(TextLaboratoryGroupValueDto textLaboratoryGroupValue)
    {
        Ensure.ArgumentNotNull(textLaboratoryGroupValue, nameof(textLaboratoryGroupValue));

        // The value is only added to the context here; it is written to the database by the save
        // at the end, after the log call.
        var data = _mapper.Map<TextLaboratoryValue>(textLaboratoryGroupValue);
        await _context.TextLaboratoryValue.AddAsync(data);

        // The log entry copies the patient, doctor, clinic and office ids from the incoming DTO.
        await _log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.AddTextLaboratory,
            PatientId = textLaboratoryGroupValue.PatientId,
            DoctorId = textLaboratoryGroupValue.DoctorId,
            ClinicId = textLaboratoryGroupValue.ClinicId,
            OfficeId = textLaboratoryGroupValue.OfficeId
        });

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<TextLaboratoryGroupValueDto>> GetTextLaboratoryValuesAsync(int patientId,
        int? receptionId)
    {
        // Patient values come with their group included; receptionId narrows them further only
        // when it has a value, so null returns every reception for the patient.
        var query = _context.TextLaboratoryValue.Include(x => x.LaboratoryGroup)
            .Where(x => x.PatientId == patientId).AsNoTracking();

        if (receptionId != null)
        {
            query = query.Where(x => x.ReceptionId == receptionId.Value);
        }

        var data = await query.ToListAsync();

        return _mapper.Map<IEnumerable<TextLaboratoryGroupValueDto>>(data);
    }

    public async Task<TextLaboratoryGroupValueDto> GetTextLaboratoryValuesByIdAsync(int id)
    {
        // Unlike the list query, this lookup is tracked and throws BadRequestException instead of
        // returning an empty result.
        var data = await _context.TextLaboratoryValue.Include(x => x.LaboratoryGroup)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        return _mapper.Map<TextLaboratoryGroupValueDto>(data);
    }

    public async Task DeleteTextLaboratoryValueAsync(int id)
    {
        var data = await _context.TextLaboratoryValue.Include(x => x.LaboratoryGroup)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Only rows created on the current local calendar day can be deleted; a row created
        // yesterday at 23:59 is rejected today at 00:01.
        if (data.CreateDate.Date != DateTime.Today)
        {
            throw new BadRequestException("تنها آزمایش های روز جاری قابل حذف می باشند");
        }

        _context.TextLaboratoryValue.Remove(data);
        await _context.SaveChangesAsync();
    }

    public async Task UpdateTextLaboratoryValuesAsync(TextLaboratoryGroupValueDto textLaboratoryGroupValue)
    {
        Ensure.ArgumentNotNull(textLaboratoryGroupValue, nameof(textLaboratoryGroupValue));

        // FindAsync looks the row up by primary key; the mapped DTO then overwrites the tracked
        // entity's fields before saving.
        var data = await _context.TextLaboratoryValue.FindAsync(textLaboratoryGroupValue.Id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی  جهت ویرایش یافت نشد");
        }

        _mapper.Map(textLaboratoryGroupValue, data);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Builds a label-to-value map from the 30 parameter slots, pairing ParameterNLabel with
    /// ParameterNValue for the same N.
    /// </summary>
    public Dictionary<string, string> GetTextLaboratoryGroupValues(TextLaboratoryValue value,
        TextLaboratoryLabel labels)
    {
        // Either argument missing gives an empty map rather than an exception.
        if (value == null || labels == null)
        {
            return new Dictionary<string, string>();
        }

        var result = new Dictionary<string, string>();

        // A slot whose label is null or empty is skipped, so unlabelled parameters never appear;
        // e.g. labels P1 "Color", P2 "", P3 "pH" give {Color: value.Parameter1Value, pH:
        // value.Parameter3Value}.
        if (!string.IsNullOrEmpty(labels?.Parameter1Label))
        {
            // Dictionary.Add throws ArgumentException if two slots carry the same label text, and
            // the value side may be null.
            result.Add(labels?.Parameter1Label, value.Parameter1Value);
        }

        if (!string.IsNullOrEmpty(labels?.Parameter2Label))
        {
            result.Add(labels?.Parameter2Label, value.Parameter2Value);
        }

        if (!string.IsNullOrEmpty(labels?.Parameter3Label))
        {
            result.Add(labels?.Parameter3Label, value.Parameter3Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter4Label))
        {
            result.Add(labels?.Parameter4Label, value.Parameter4Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter5Label))
        {
            result.Add(labels?.Parameter5Label, value.Parameter5Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter6Label))
        {
            result.Add(labels?.Parameter6Label, value.Parameter6Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter7Label))
        {
            result.Add(labels?.Parameter7Label, value.Parameter7Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter8Label))
        {
            result.Add(labels?.Parameter8Label, value.Parameter8Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter9Label))
        {
            result.Add(labels?.Parameter9Label, value.Parameter9Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter10Label))
        {
            result.Add(labels?.Parameter10Label, value.Parameter10Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter11Label))
        {
            result.Add(labels?.Parameter11Label, value.Parameter11Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter12Label))
        {
            result.Add(labels?.Parameter12Label, value.Parameter12Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter13Label))
        {
            result.Add(labels?.Parameter13Label, value.Parameter13Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter14Label))
        {
            result.Add(labels?.Parameter14Label, value.Parameter14Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter15Label))
        {
            result.Add(labels?.Parameter15Label, value.Parameter15Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter16Label))
        {
            result.Add(labels?.Parameter16Label, value.Parameter16Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter17Label))
        {
            result.Add(labels?.Parameter17Label, value.Parameter17Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter18Label))
        {
            result.Add(labels?.Parameter18Label, value.Parameter18Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter19Label))
        {
            result.Add(labels?.Parameter19Label, value.Parameter19Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter20Label))
        {
            result.Add(labels?.Parameter20Label, value.Parameter20Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter21Label))
        {
            result.Add(labels?.Parameter21Label, value.Parameter21Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter22Label))
        {
            result.Add(labels?.Parameter22Label, value.Parameter22Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter23Label))
        {
            result.Add(labels?.Parameter23Label, value.Parameter23Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter24Label))
        {
            result.Add(labels?.Parameter24Label, value.Parameter24Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter25Label))
        {
            result.Add(labels?.Parameter25Label, value.Parameter25Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter26Label))
        {
            result.Add(labels?.Parameter26Label, value.Parameter26Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter27Label))
        {
            result.Add(labels?.Parameter27Label, value.Parameter27Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter28Label))
        {
            result.Add(labels?.Parameter28Label, value.Parameter28Value);
        }


        if (!string.IsNullOrEmpty(labels?.Parameter29Label))
        {
            result.Add(labels?.Parameter29Label, value.Parameter29Value);
        }

        // Slot 30 is the last one checked; entries are added in slot order 1 to 30.
        if (!string.IsNullOrEmpty(labels?.Parameter30Label))
        {
            result.Add(labels?.Parameter30Label, value.Parameter30Value);
        }

        return result;
    }

    #endregion
}
