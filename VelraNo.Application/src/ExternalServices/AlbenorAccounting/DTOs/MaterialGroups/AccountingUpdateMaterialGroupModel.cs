/*
 * Request for renaming a material group in the accounting service: the group's Id plus a required
 * Title of up to 250 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;

public class AccountingUpdateMaterialGroupModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }

        [Required]
        [MaxLength(250)]
        public string Title { get; set; }
    }
}
