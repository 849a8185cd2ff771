/*
 * Adds, edits, lists and deletes visit image templates through the Entity Framework context, with
 * AutoMapper converting request DTOs to entities and entities to response DTOs. AddAsync and
 * UpdateAsync first check that the image is valid Base64 and throw BadRequestException before
 * touching the database if it is not. UpdateAsync and RemoveAsync also throw when no row has the
 * given id. Each write calls SaveChangesAsync itself, so every method commits on its own.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.VisitImageTemplate;
using VelraNo.Application.DTOs.Responses.VisitImageTemplate;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class VisitImageTemplateService : IVisitImageTemplateService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        public VisitImageTemplateService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public async Task<VisitImageTemplate> AddAsync(AddVisitImageTemplateDto addVisitImageTemplateDto)
        {
            Ensure.ArgumentNotNull(addVisitImageTemplateDto, nameof(addVisitImageTemplateDto));
            if (!addVisitImageTemplateDto.Image.IsValidBase64())
            {
                throw new BadRequestException("تصویر ارسالی معتبر نمی باشد");
            }
            // The template is returned after SaveChangesAsync, so any store-generated key has
            // already been copied onto it for the caller.
            var template = _mapper.Map<VisitImageTemplate>(addVisitImageTemplateDto);
            await _context.VisitImageTemplates.AddAsync(template);
            await _context.SaveChangesAsync();
            return template;
        }
        public async Task UpdateAsync(UpdateVisitImageTemplateDto updateVisitImageTemplateDto)
        {
            Ensure.ArgumentNotNull(updateVisitImageTemplateDto, nameof(updateVisitImageTemplateDto));
            if (!updateVisitImageTemplateDto.Image.IsValidBase64())
            {
                throw new BadRequestException("تصویر ارسالی معتبر نمی باشد");
            }
            // FindAsync looks up the primary key, checking entities the context already tracks
            // before querying the database.
            var template = await _context.VisitImageTemplates.FindAsync(updateVisitImageTemplateDto.Id);
            if (template == null)
            {
                throw new BadRequestException("اطلاعات تصاویر پیشفرش یافت نشد");
            }
            // Mapping onto the tracked instance, rather than creating a new one, lets change
            // tracking see the altered properties so SaveChangesAsync issues an update.
            _mapper.Map(updateVisitImageTemplateDto, template);
            await _context.SaveChangesAsync();
        }
        public async Task<IEnumerable<VisitImageTemplateForResponse>> GetAsync(int doctorId)
        {
            // The filter runs in the database; a doctor with no templates yields an empty list,
            // not an error.
            var templates = await _context.VisitImageTemplates.Where(x => x.DoctorId == doctorId).ToListAsync();
            return _mapper.Map<IEnumerable<VisitImageTemplateForResponse>>(templates);
        }
        public async Task<VisitImageTemplateForResponse> GetByIdAsync(int id)
        {
            var template = await _context.VisitImageTemplates.FindAsync(id);
            return _mapper.Map<VisitImageTemplateForResponse>(template);
        }
        public async Task RemoveAsync(int id)
        {
            var template = await _context.VisitImageTemplates.FindAsync(id);
            if (template == null)
            {
                throw new BadRequestException("اطلاعات تصاویر پیشفرش یافت نشد");
            }
            // Remove only marks the entity as deleted; the row stays until SaveChangesAsync runs.
            _context.VisitImageTemplates.Remove(template);
            await _context.SaveChangesAsync();
        }
    }
}
