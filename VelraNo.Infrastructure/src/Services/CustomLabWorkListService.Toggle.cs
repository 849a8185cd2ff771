using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;

namespace VelraNo.Infrastructure.Services;

public partial class CustomLabWorkListService
{
    /// <summary>
    /// Turns a work list of the current center off or back on by flipping its IsDelete flag.
    /// </summary>
    public async Task ToggleAsync(int id)
    {
        var entity = await _context.CustomLabWorkLists
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        entity.IsDelete = !entity.IsDelete;
        await _context.SaveChangesAsync();
    }
}
