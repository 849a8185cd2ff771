/*
 * Declares no members, so it carries no data for this Salamat call.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCheckOrderDto
{
}
