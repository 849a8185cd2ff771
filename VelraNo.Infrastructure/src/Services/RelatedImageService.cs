using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.RelatedImage;
using VelraNo.Application.DTOs.Responses.RelatedImage;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Service for related-image groups and their image links, working directly on the EF Core context;
/// each write method validates its input, then saves with a single SaveChangesAsync call.
/// </summary>
public class RelatedImageService(ApplicationDbContext context , IMapper mapper) : IRelatedImageService, IScopedDependency
{
    public async Task AddRelatedImageWithGroupAsync(AddRelatedImageWithGroupDto addRelatedImageWithGroup)
    {
        Ensure.ArgumentNotNull(addRelatedImageWithGroup , nameof(addRelatedImageWithGroup));
        // Doctor and patient checks run before mapping, so invalid input throws
        // BadRequestException and nothing is added.
        await Validate(addRelatedImageWithGroup, addRelatedImageWithGroup.DoctorId, addRelatedImageWithGroup.PatientId);

        var relatedImageGroup = mapper.Map<RelatedImageGroup>(addRelatedImageWithGroup);
        await context.RelatedImageGroups.AddAsync(relatedImageGroup);
        await context.SaveChangesAsync(); 
    }

    public async Task AddAsync(AddRelatedImageDto addRelatedImageDto)
    {
        Ensure.ArgumentNotNull(addRelatedImageDto, nameof(addRelatedImageDto));
        if (addRelatedImageDto.GalleryId?.Any() != true)
        {
            throw new BadRequestException("لیست نمی تواند خالی باشد");
        }
        
        // AllAsync with != is true only when no group has this Id, including when the table is
        // empty, so this reads as "group not found".
        if(await context.RelatedImageGroups.AllAsync(x => x.Id != addRelatedImageDto.GroupId))
        {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        // Throws only when none of the given IDs match a gallery; for [5, 99] where only 5 exists,
        // the check passes and both links are added.
        if (await context.Galleries.AllAsync(x => addRelatedImageDto.GalleryId.All(g => g != x.Id)))
        {
            throw new BadRequestException("اطلاعات تصویر یافت نشد");
        }
        // Distinct collapses repeated IDs, so [3, 3, 7] yields two RelatedImage rows, both tied to
        // the same group.
        var relatedImages = addRelatedImageDto.GalleryId
            .Distinct()
            .Select(x => new RelatedImage
            {
                GalleryId = x , 
                GroupId = addRelatedImageDto.GroupId
            });
         
        await context.RelatedImages.AddRangeAsync(relatedImages);  
        await context.SaveChangesAsync(); 
    }

    public async Task<IEnumerable<GetRelatedImagesResponse>> GetRelatedImagesAsync(int groupId)
    {
        if (await context.RelatedImageGroups.AllAsync(x => x.Id != groupId))
        {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        } 
        // The projection selects only Id and GalleryId in the query; the response objects are
        // built in memory afterwards. A group with no images returns an empty sequence.
        var query =  await context.RelatedImages.Where(x => x.GroupId == groupId)
            .Select(x => new 
            {  
                Id = x.Id,
                GalleryId = x.GalleryId 
            }).ToListAsync();

        return query.Select(x => new GetRelatedImagesResponse
        {
            Id = x.Id,
            GalleryId = x.GalleryId
        });
    }

    public async Task DeleteAsync(DeleteRelatedImageDto deleteRelatedImageDto)
    {
        if (deleteRelatedImageDto?.Ids?.Any() != true)
        {
            throw new BadRequestException("لیست نمی تواند خالی باشد");
        }
        // Like the add path, this throws only when none of the IDs exist; a partly matching list
        // gets past this check.
        if(await context.RelatedImages.AllAsync(x => deleteRelatedImageDto.Ids.Distinct().All(g => g != x.Id)))
        {
            throw new BadRequestException("اطلاعات تصویر یافت نشد");
        }

        // Stub entities carrying only the key are attached, so RemoveRange marks them deleted
        // without loading the rows first.
        var records = deleteRelatedImageDto.Ids.Distinct().Select(x => new RelatedImage { Id = x }).ToList();
        context.AttachRange(records);
        
        context.RelatedImages.RemoveRange(records);
        await context.SaveChangesAsync(); 
    }

    private async Task Validate(BaseCenterDto centerDto , int doctorId, int patientId)
    {
        // The doctor check runs only when OfficeId is null; it then needs a department link for
        // this doctor with a null office and the given ClinicId.
        if (!centerDto.OfficeId.HasValue)
        {
            var doctorDepartmentIsExists = await context.DoctorDepartments.AnyAsync(x =>
                x.DoctorId == doctorId && x.Department.OfficeId == centerDto.OfficeId &&
                x.Department.ClinicId == centerDto.ClinicId);

            if (doctorDepartmentIsExists == false)
            {
                throw new BadRequestException("اطلاعات پزشک یافت نشد");
            }
        }

        if(await context.Patients.AllAsync(x => x.Id != patientId))
        {
            throw new BadRequestException("اطلاعات بیمار یافت نشد");
        }
    }
}
