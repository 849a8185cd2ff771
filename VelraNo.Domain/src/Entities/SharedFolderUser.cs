/*
 * Join entity placing one assistant user in one shared folder.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class SharedFolderUser : BaseEntity
{
    public int AssistantId { get; set; }
    public int SharedFolderId { get; set; }

    public User Assistant { get; set; }
    public SharedFolder SharedFolder { get; set; }
}
