/*
 * Nests a request filtering by center, status, national code, start and end strings, certificate
 * and title ids, plus paging, and an empty response.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetListMedicalCertificateModel
{
    public record Request(int medicalcenterId, int status, string nationalcode, string start, string end, int PageNo, int PageSize,int medicalcertificateid,int medicaltitleid);
    public record Response();
}
