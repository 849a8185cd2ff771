/*
 * Nests a Request record holding one int beside a Response record with no members.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetRequestAdditionalInsuranceModel
{
    public record Request(int RequestId);

    public record Response;
}
