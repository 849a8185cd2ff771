/*
 * Contract for text laboratory groups and their data: groups are kept per doctor, a group's labels
 * and normal values are read and written by group id, and patient values are added, listed, edited
 * and deleted.
 */
using VelraNo.Application.DTOs.Requests.TextLaboratory;
using VelraNo.Application.DTOs.Responses.TextLaboratory;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface ITextLaboratoryService
{
    Task AddTextLaboratoryGroupAsync(AddTextLaboratoryGroupDto addTextLaboratoryGroupDto);
    Task UpdateTextLaboratoryAsync(UpdateTextLaboratoryGroupDto updateTextLaboratoryGroupDto);
    Task<IEnumerable<TextLaboratoryGroupResponse>> GetTextLaboratoriesAsync(int doctorId);
    Task DeleteTextLaboratoryAsync(int id);

    Task UpdateTextLaboratoryLabelsAsync(TextLaboratoryGroupLabelDto textLaboratoryGroupLabelDto);
    Task<TextLaboratoryGroupLabelDto> GetTextLaboratoryLabelsAsync(int groupId);

    Task UpdateTextLaboratoryNormalValuesAsync(TextLaboratoryGroupNormalValueDto textLaboratoryGroupNormalValueDto);
    Task<TextLaboratoryGroupNormalValueDto> GetTextLaboratoryNormalValuesAsync(int groupId);

    Task AddTextLaboratoryValuesAsync(TextLaboratoryGroupValueDto textLaboratoryGroupValue);
    /// <summary>
    /// Values are listed by patient; receptionId is nullable, so a call may pass null in place of a
    /// reception.
    /// </summary>
    Task<IEnumerable<TextLaboratoryGroupValueDto>> GetTextLaboratoryValuesAsync(int patientId, int? receptionId);
    Task UpdateTextLaboratoryValuesAsync(TextLaboratoryGroupValueDto textLaboratoryGroupValue);
    Task<TextLaboratoryGroupValueDto> GetTextLaboratoryValuesByIdAsync(int id);
    Task DeleteTextLaboratoryValueAsync(int id);

    /// <summary>
    /// The only synchronous member; it takes entities rather than DTOs and returns a
    /// string-to-string dictionary built from a value and its group's labels.
    /// </summary>
    Dictionary<string, string> GetTextLaboratoryGroupValues(TextLaboratoryValue value, TextLaboratoryLabel labels);
}
