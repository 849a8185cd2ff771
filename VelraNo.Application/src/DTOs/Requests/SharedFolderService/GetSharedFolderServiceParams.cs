/*
 * Query for a folder's shared services, with optional done and grabbed flags and a From to UpTo
 * date window.
 */
namespace VelraNo.Application.DTOs.Requests.SharedFolderService;

public class GetSharedFolderServiceParams
{
    public int FolderId { get; set; }
    public bool? IsDone { get; set; }
    public bool? IsGrabbed { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
}
