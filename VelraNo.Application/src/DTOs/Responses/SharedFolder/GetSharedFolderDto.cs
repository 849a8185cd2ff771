/*
 * Describes a shared folder with its type and assistant users; TypeName is derived from Type on
 * each read.
 */
using VelraNo.Shared.AppEnums;

using VelraNo.Application.Extensions;

namespace VelraNo.Application.DTOs.Responses.SharedFolder;

public class GetSharedFolderDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public SharedFolderType Type { get; set; }
    public DateTime CreateDate { get; set; }
    /// <summary>
    /// Has no initialiser, so Users stays null until it is set.
    /// </summary>
    public List<SharedFolderUserResponse> Users { get; set; }
    public string TypeName => Type.GetDisplayName();

}

public class SharedFolderUserResponse
{
    public int AssistantId { get; set; }
    public string Name { get; set; }

}
