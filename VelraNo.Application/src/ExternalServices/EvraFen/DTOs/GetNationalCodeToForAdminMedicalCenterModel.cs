
/*
 * Nests a Request record holding a single nationalCode string, plus a Response record with no
 * members.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public sealed record GetNationalCodeToForAdminMedicalCenterModel
{
    public record Request(string nationalCode);

    public record Response();
}
