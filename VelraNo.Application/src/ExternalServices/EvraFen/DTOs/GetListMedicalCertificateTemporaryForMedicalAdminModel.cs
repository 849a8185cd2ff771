/*
 * Nests a paged request keyed by national code, using the Pagesize spelling, and a response record
 * without members.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetListMedicalCertificateTemporaryForMedicalAdminModel
{
    public record Request(string nationalCode, int PageNo, int Pagesize);
    public record Response();
}
