/*
 * Request to update an installment plan: its title, accounting object and list of dated parts,
 * with center fields from BaseCenterDto.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Installment;

public class UpdateInstallmentDto : BaseCenterDto
{
    public int Id { get; set; }

    public int AccountingObjectId { get; set; }

    [MaxLength(150)]
    [Required]
    public string Title { get; set; } = string.Empty;

    public List<InstallmentPartDto> Parts { get; set; } = [];

    /// <summary>
    /// Each part holds a due date and an amount; AccountDocumentId and PaidDate are optional and
    /// may be null.
    /// </summary>
    public record InstallmentPartDto
    {
        public int? AccountDocumentId { get; set; }
        public DateTime DueDate { get; set; }
        public long Amount { get; set; }
        public DateTime? PaidDate { get; set; }
    }
}
