using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Requests.LabKit;

/// <summary>
/// The page of the current center's kits.
/// </summary>
public class GetLabKitRequest : PagedParamData
{
}
