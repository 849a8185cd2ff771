/*
 * Supplies select lists built from the ToothLocation and ToothType enums and checks whether a
 * reception may receive dental history. The enum lists use each member's numeric value as Id and
 * its display name as Title. The check loads the reception with its doctor's expertise and throws
 * BadRequestException unless that expertise lists the Dental module.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class DentalService : IDentalService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public DentalService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    public IEnumerable<SelectListResponseDto> GetToothLocations()
    {
        return Enum.GetValues(typeof(ToothLocation)).Cast<int>().Select(p => new SelectListResponseDto()
        {
            Id = p,
            Title = ((ToothLocation)p).GetDisplayName()
        }).ToList();
    }
    public IEnumerable<SelectListResponseDto> GetToothTypes()
    {
        return Enum.GetValues(typeof(ToothType)).Cast<int>().Select(p => new SelectListResponseDto()
        {
            Id = p,
            Title = ((ToothType)p).GetDisplayName()
        }).ToList();
    }
    public async Task ValidateInsertHistory(int receptionId)
    {
        var reception = await _context.Receptions
            .AsNoTracking().Include(x => x.Doctor.Expertise)
            .FirstOrDefaultAsync(x => x.Id == receptionId);
        if (reception == null)
        {
            throw new BadRequestException("کد پذیرش صحیح نمی باشد");
        }

        // A reception with no doctor, no expertise or a null module collection fails the same way
        // as one whose modules lack Dental. An empty collection also fails, because All returns
        // true on an empty sequence.
        if (reception.Doctor?.Expertise?.SpecializedModules == null || reception.Doctor.Expertise.SpecializedModules.All(x => x.Key != SpecializedDoctorModules.Dental))
        {
            throw new BadRequestException(
                "شرط تخصص برای ثبت خدمات دندان پزشکی رعایت نشده است");
        }
    }
}
