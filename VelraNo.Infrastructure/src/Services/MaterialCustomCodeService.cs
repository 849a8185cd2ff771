/*
 * Manages custom codes for a material under a given insurance, per center: add, update, delete and
 * listing by material. AddAsync and UpdateAsync both run ValidateAsync first. It checks that the
 * insurance and material exist and that the current center has no other code for the same material
 * and insurance pair. Reads, updates and deletes go through FilterCenter with the id from
 * centerService.GetCenterId(), so they only reach rows that pass that center filter.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Responses.MaterialCustomCode;
using System.Linq;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class MaterialCustomCodeService(ApplicationDbContext context,
                                       IMapper mapper,
                                       ICenterService centerService)
    : IMaterialCustomCodeService, IScopedDependency
{
    /// <summary>
    /// اضافه کردن کد مواد مصرفی اختصاصی
    /// </summary>
    /// <exception cref="BadRequestException"></exception>
    public async Task<int> AddAsync(AddMaterialCustomCodeDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Validation runs before mapping, so nothing is added to the context when the insurance,
        // material or duplicate check fails.
        await ValidateAsync(request);


        var data = mapper.Map<MaterialCustomCode>(request);
        // The center comes from centerService rather than from the request, so the new row is tied
        // to the caller's current center.
        data.SetCenter(centerService.GetCenterId());

        context.MaterialCustomCodes.Add(data);
        await context.SaveChangesAsync();

        // Id is read only after SaveChangesAsync, so the value assigned on save is the one
        // returned.
        return data.Id;
    }

    /// <summary>
    /// ویرایش کد مواد مصرفی اختصاصی
    /// </summary>
    /// <exception cref="BadRequestException"></exception>
    public async Task UpdateAsync(UpdateMaterialCustomCodeDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Passing request.Id makes the duplicate check skip this row, so saving a record with its
        // own unchanged material and insurance pair does not fail. The update DTO is accepted here
        // as an AddMaterialCustomCodeDto.
        await ValidateAsync(request, request.Id);

        var centerInfo = centerService.GetCenterId();
        var data = await context.MaterialCustomCodes
            .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعاتی جهت ویرایش یافت نشد");
        }

        // Mapping onto the tracked entity means the following SaveChangesAsync persists the edited
        // values.
        mapper.Map(request, data);
        data.SetCenter(centerService.GetCenterId());
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// حذف کد مواد مصرفی اختصاصی
    /// </summary>
    /// <exception cref="BadRequestException"></exception>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var data = await context.MaterialCustomCodes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعاتی جهت حذف یافت نشد");

        }
        context.MaterialCustomCodes.Remove(data);
        await context.SaveChangesAsync();

    }

    /// <summary>
    /// واکشی کدهای اختصاصی برای مصرفی انتخاب شده
    /// </summary>
    public async Task<IEnumerable<GetMaterialCustomCodeDto>> GetAsync(int materialId)
    {
        var centerInfo = centerService.GetCenterId();
        // Returns an empty list when the material has no codes for this center. ProjectTo builds
        // the DTO shape inside the query.
        var datas = await context.MaterialCustomCodes.Include(x => x.Insurance)
            .FilterCenter(centerInfo).Where(x => x.MaterialId == materialId)
            .ProjectTo<GetMaterialCustomCodeDto>(mapper.ConfigurationProvider)
            .ToListAsync();
        return datas;
    }

    private async Task ValidateAsync(AddMaterialCustomCodeDto request, int? existingId = null)
    {
        var centerInfo = centerService.GetCenterId();
        // AllAsync with Id != InsuranceId is true when no insurance row has that id, including
        // when the table is empty, so an unknown id throws.
        if (await context.Insurances.AllAsync(x => x.Id != request.InsuranceId))
        {
            throw new BadRequestException("کد بیمه صحیح نمی باشد");
        }
        if (await context.Materials.AllAsync(x => x.Id != request.MaterialId))
        {
            throw new BadRequestException("کد خدمت صحیح نمی باشد");
        }

        // The existence checks above are not center-filtered, but the duplicate check is. On an
        // add, any row of this center with the same MaterialId and InsuranceId is a conflict.
        if (existingId is null)
        {
            if (await context.MaterialCustomCodes.FilterCenter(centerInfo).AnyAsync(x => x.MaterialId == request.MaterialId &&
            x.InsuranceId == request.InsuranceId))
            {
                throw new BadRequestException("برای این  کالا و این بیمه  قبلا کد ثبت شده است از طریق  ویرایش اقدام نمایید");
            }
        }
        else
        {
            // On update, the record being edited is excluded by Id, so only a different row with
            // the same pair conflicts. For example, editing row 5 fails when row 8 already holds
            // material 3 with insurance 2 and the request asks for material 3 and insurance 2.
            if (await context.MaterialCustomCodes.FilterCenter(centerInfo).AnyAsync(x => x.Id != existingId &&
                                                                                         x.MaterialId == request.MaterialId &&
                                                                                         x.InsuranceId == request.InsuranceId))
            {
                throw new BadRequestException("برای این  کالا و این بیمه  قبلا کد ثبت شده است از طریق  ویرایش اقدام نمایید");
            }
        }

    }
}
