
/*
 * Nests Request and Response records with empty parameter lists, so neither one carries any data.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public sealed record GetMedicalCentersModel
{
    public record Request();
    public record Response();
}
