/*
 * Mirrors ArmedForcedConvertByTerminologyDto member for member: a code with source and target
 * terminologies in, a code and title out.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesConvertByTerminologyDto
{
    public class Request
    {
        public string? Code { get; set; }
        public string? Source { get; set; }
        public string? Target { get; set; }
    }

    public class Response
    {
        public string? Code { get; set; }
        public string? Title { get; set; }
    }
}
