/*
 * Nests a paged request, keyed by national code, and a response record that carries no members.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetListMedicalCertificateForUserModel
{
    public record Request(string nationalCode, int PageNo, int PageSize);
    public record Response();
}
