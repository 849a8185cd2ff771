/*
 * Stores one custom code per expertise for the current center. AddAsync and UpdateAsync both first
 * confirm that the given expertise id exists. They then read the center id from ICenterService and
 * narrow their query with FilterCenter. Add refuses a second code for the same expertise, while
 * Update only rewrites the Code of a row it finds by Id within the center.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ExpertiseCustomCode;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class ExpertiseCustomCodeService : IExpertiseCustomCodeService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;

    public ExpertiseCustomCodeService(ApplicationDbContext context,
        ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }
    public async Task AddAsync(AddExpertiseCustomCodeDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        await ValidateAsync(request);
        var centerInfo = _centerService.GetCenterId();
        // The duplicate check runs only within the current center, so other centers may each hold
        // their own code for the same expertise.
        var checkExist = await _context.ExpertiseCustomCodes.FilterCenter(centerInfo)
            .AnyAsync(x => x.ExpertiseId == request.ExpertiseId);
        if (checkExist)
        {
            throw new BadRequestException("برای این تخصص قبلا کدی به ثبت رسیده است ");
        }

        var data = new ExpertiseCustomCode
        {
            ExpertiseId = request.ExpertiseId,
            Code = request.Code
        };
        data.SetCenter(centerInfo);
        _context.ExpertiseCustomCodes.Add(data);
        await _context.SaveChangesAsync();
    }

    public async Task UpdateAsync(UpdateExpertiseCustomCodeDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // UpdateExpertiseCustomCodeDto is accepted where AddExpertiseCustomCodeDto is expected, so
        // it derives from it. Its ExpertiseId is validated here even though only Code is written
        // below.
        await ValidateAsync(request);
        var centerInfo = _centerService.GetCenterId();

        var data = await _context.ExpertiseCustomCodes.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        data.Code = request.Code;
        await _context.SaveChangesAsync();
    }
    private async Task ValidateAsync(AddExpertiseCustomCodeDto request)
    {
        // AllAsync is true when no expertise row has this id, including when the table is empty,
        // so the exception means the id matches nothing.
        var checkExpertise = await _context.Expertise.AllAsync(x => x.Id != request.ExpertiseId);
        if (checkExpertise)
        {
            throw new BadRequestException("کد تخصص وارد شده صحیح نمی باشد");
        }
    }
}
