/*
 * Role group create request with a required name of at most 200 characters and a role list that
 * Validate rejects when it is empty or has repeats.
 */
using VelraNo.Application.DTOs.Responses.Roles;
using VelraNo.Services.Dto.Requests;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.RoleGroups
{
    public class CreateRoleGroupRequest : IValidatableObject
    {
        [Required(ErrorMessage = "وارد کردن عنوان الزامی می باشد")]
        [MaxLength(200, ErrorMessage = "عنوان نمی تواند بیشتر از 200 کاراکتر باشد")]
        public string Name { get; set; }

        public List<RoleGroupRoleRequest> Roles { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Null or empty Roles yields one error and stops here, before the duplicate check
            // below would dereference it.
            if (!Roles?.Any() ?? true)
            {
                yield return new ValidationResult("لیست نقش ها نمی تواند خالی باشد");
                yield break;
            }

            // RoleIds 3, 5, 3 give 2 distinct values against 3 entries, so the request fails.
            if (Roles.Select(r => r?.RoleId).Distinct().Count() != Roles.Count)
            {
                yield return new ValidationResult("وجود عناصر تکراری در لیست نقش ها مجاز نمی باشد");
            }

        }
    }


    public class RoleGroupRoleRequest
    {
        public int RoleId { get; set; }
    }
}
