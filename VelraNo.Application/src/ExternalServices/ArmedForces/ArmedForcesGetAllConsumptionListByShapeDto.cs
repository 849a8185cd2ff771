/*
 * Groups an empty Request and an empty Response for this armed forces call.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces;

public class ArmedForcesGetAllConsumptionListByShapeDto
{
    public class Request
    {
    }

    public class Response
    {
    }
}
