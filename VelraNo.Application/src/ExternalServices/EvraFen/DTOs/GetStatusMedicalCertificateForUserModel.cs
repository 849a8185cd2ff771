/*
 * Request wraps one int, whose lowercase parameter becomes a property named id; Response is empty.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetStatusMedicalCertificateForUserModel
{
    public record Request(int id);

    public record Response;
}
