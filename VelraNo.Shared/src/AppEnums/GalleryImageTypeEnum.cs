using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Ids of the gallery image type rows that the code treats specially.
/// </summary>
public enum GalleryImageTypeEnum
{
    [Display(Name = "چهره")] Facial = 1
}
