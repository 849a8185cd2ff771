/*
 * Nests a paged request keyed by national code, with the Pagesize spelling, and a response record
 * without members.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetListMedicalCertificateTemporaryForUserModel
{
    public record Request(string nationalCode, int PageNo, int Pagesize);
    public record Response();
}
