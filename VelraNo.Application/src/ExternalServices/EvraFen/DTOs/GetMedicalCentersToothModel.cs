
/*
 * Nests parameterless Request and Response records; any two instances of either compare equal by
 * value.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public sealed record GetMedicalCentersToothModel
{
    public record Request();
    public record Response();
}
