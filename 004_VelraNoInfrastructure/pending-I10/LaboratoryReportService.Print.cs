using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public partial class LaboratoryReportService
{
    /// <summary>
    /// Counts one more print of the lab report of a reception of the current center.
    /// </summary>
    public async Task PrintReportAsync(int receptionId)
    {
        var reception = await _context.Receptions
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == receptionId) ?? throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        reception.LabReportPrintCount++;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The patient's picture, or the default avatar of the patient's gender when there is none.
    /// </summary>
    private static string GetPatientAvatar(Patient patient)
    {
        return patient.User.Picture.RenderAvatar(patient.User.Gender);
    }
}
