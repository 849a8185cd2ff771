/*
 * Contract for visit notes, their templates and per-doctor note settings: notes are added, listed
 * by reception and deleted, templates are added, edited, paged, deleted and imported, and settings
 * are read and updated.
 */
using VelraNo.Application.DTOs.Requests.VisitNote;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses.VisitNote;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IVisitNoteService
{
    Task AddVisitNoteAsync(AddVisitNoteDto visitNotesDto);
    Task<IEnumerable<VisitNoteForResponse>> GetVisitNotesAsync(int receptionId);
    Task<VisitNoteTemplate> AddVisitNoteTemplateAsync(AddVisitNoteTemplateDto visitNoteTemplateDto);
    /// <summary>
    /// Takes the Excel data as a raw Stream rather than a DTO.
    /// </summary>
    Task AddFromExcelVisitNoteTemplateAsync(Stream stream);
    Task UpdateVisitNoteTemplateAsync(UpdateVisitNoteTemplateDto visitNoteTemplateDto);
    Task UpdateVisitNoteSettingAsync(UpdateVisitNotSettingDto updateVisitNotSettingDto);
    Task<PagedList<VisitNoteTemplateForResponse>> GetVisitNoteTemplatesAsync(VisitNoteTemplateForRequestDto reuqest);
    Task<VisitNotSettingForResponse> GetVisitNoteSettingAsync(int doctorId);
    Task DeleteVisitNoteTemplateAsync(int templateId);
    Task DeleteVisitNoteAsync(DeleteVisitNotesDto deleteVisitNotesDto);
    /// <summary>
    /// Takes no arguments, unlike the Excel import above.
    /// </summary>
    Task ImportVisitNoteTemplateAsync();
}
