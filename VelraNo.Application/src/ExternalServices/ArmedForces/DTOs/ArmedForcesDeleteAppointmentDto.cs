/*
 * Only a Request exists: a national number and the ReferingCode from
 * ArmedForcesCreateAppointmentDto.Response.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesDeleteAppointmentDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? ReferingCode { get; set; }
    }
}
