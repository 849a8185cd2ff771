namespace VelraNo.Application.DTOs.Responses.Organiaztion;

public class OrganizationTreeResponse
{
}
