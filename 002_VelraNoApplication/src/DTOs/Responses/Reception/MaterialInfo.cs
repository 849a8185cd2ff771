namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// The materials' part of a reception's calculated amount (CalculateReceptionResponse.MaterialPrice),
/// beside ServiceInfo for the services. Nothing fills or reads it yet, so it carries no members.
/// </summary>
public class MaterialInfo
{
}
