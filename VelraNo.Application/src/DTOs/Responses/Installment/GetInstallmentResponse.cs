/*
 * Returns a patient's installment plan with its clinic or office id and the parts it is split
 * into, each part having a due date, an amount and a paid state.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.Installment;

public class GetInstallmentResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int PatientId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public DateTime CreateDate { get; set; }
    public string PatientFullName { get; set; }

    public ICollection<GetInstallmentPartResponse> Parts { get; set; }
}

public class GetInstallmentPartResponse
{
    /// <summary>
    /// Nullable, so a part may have no account document.
    /// </summary>
    public int? AccountDocumentId { get; set; }
    [Required]
    public DateTime DueDate { get; set; }
    [Required]
    public long Amount { get; set; }
    public DateTime? PaidDate { get; set; }
    public bool IsPaid { get; set; }
}
