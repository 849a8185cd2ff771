
/*
 * Nests a Request record built from nationalCode and personalCode strings, and a Response record
 * with no members.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public sealed record GetListRequestAdditionalInsuranceForUserModel
{
    public record Request(string nationalCode, string personalCode);

    public record Response();
}
