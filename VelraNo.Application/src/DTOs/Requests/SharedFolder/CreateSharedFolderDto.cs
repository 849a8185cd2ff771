/*
 * Defines a shared folder's name, type and member assistants; UpdateSharedFolderDto adds the
 * folder's Id. Validate rejects a user list that names the same AssistantId twice.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.SharedFolder;

public class CreateSharedFolderDto : IValidatableObject
{
    public List<SharedFolderUserDto> Users { get; set; } = new();

    [MaxLength(100)]
    public string Name { get; set; }

    /// <summary>
    /// Range(1, 1) allows exactly one type value.
    /// </summary>
    [Range(1, 1)]
    public SharedFolderType Type { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (Users?.Any() == true)
        {
            // Repeats show up as a gap between the distinct count and the full count: assistants
            // 3, 5 and 3 give 2 distinct against 3 entries.
            if (Users.DistinctBy(x => x.AssistantId).Count() != Users.Count)
            {
                yield return new ValidationResult("وجود موارد تکراری در لیست مجاز نمی باشد");
            }
        }
    }
}
public class SharedFolderUserDto
{
    public int AssistantId { get; set; }
}

public class UpdateSharedFolderDto : CreateSharedFolderDto
{
    public int Id { get; set; }
}
