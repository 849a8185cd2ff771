/*
 * Holds a code-conversion request (a code plus source and target terminologies) and the converted
 * code and title. ArmedForcesConvertByTerminologyDto has the same members.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcedConvertByTerminologyDto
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
