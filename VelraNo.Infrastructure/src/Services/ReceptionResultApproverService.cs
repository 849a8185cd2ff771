/*
 * Keeps the current centre's list of doctors who may approve reception results, with create, list
 * and delete each scoped by the centre id from ICenterService. Create rejects a doctor already
 * listed for that centre, then stamps the centre on the new row before saving. Delete looks the
 * row up within the centre first, so an id from another centre throws BadRequestException as not
 * found.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReceptionResultApprover;

namespace VelraNo.Infrastructure.Services;

public class ReceptionResultApproverService(ApplicationDbContext context,ICenterService centerService)
    : IReceptionResultApproverService, IScopedDependency
{
    public async Task<ReceptionResultApprover> CreateAsync(CreateReceptionResultApproverDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var centerInfo = centerService.GetCenterId();

        // Each doctor may be an approver only once per centre; the same doctor may still be
        // registered under another centre.
        var itemIsExist = await context.ReceptionResultApprovers.FilterCenter(centerInfo)
            .AnyAsync(x => x.DoctorId == request.DoctorId);

        if (itemIsExist) throw new BadRequestException("این پزشک قبلا به ثبت رسیده است");
        var entity = new ReceptionResultApprover
        {
            DoctorId = request.DoctorId
        };
        // The owning centre is the one resolved from the context, so a request cannot place the
        // approver under another centre.
        entity.SetCenter(centerInfo);
        context.ReceptionResultApprovers.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }

    public async Task<IEnumerable<GetReceptionResultApproverDto>> GetAsync()
    {
        var centerInfo = centerService.GetCenterId();

        // The full name is built in the query, so "First" and "Last" yield "First Last" without
        // loading Doctor or User.
        return await context.ReceptionResultApprovers.FilterCenter(centerInfo).Select(x =>
                new GetReceptionResultApproverDto
                {
                    Id = x.Id,
                    DoctorId = x.DoctorId,
                    FullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName
                })
            .ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var entity = await context.ReceptionResultApprovers.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        context.ReceptionResultApprovers.Remove(entity);
        // Save errors are not caught here, so a failed delete surfaces as the original exception
        // rather than a BadRequestException.
        await context.SaveChangesAsync();
    }
}
