/*
 * Holds only an empty Request type for this armed forces print call.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces;

public class ArmedForcesPrintPrescribeDto
{
    public class Request
    {
    }
}
