/*
 * Groups an empty Request and an empty Response for this armed forces call.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces;

public class ArmedForcesInquiryDoctorDto
{
    public class Request
    {
    }

    public class Response
    {
    }
}
