namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

/// <summary>
/// No members: every field of the reply is dropped on reading.
/// </summary>
public class SalamatGetDrugsWithIrcResponse
{
}
