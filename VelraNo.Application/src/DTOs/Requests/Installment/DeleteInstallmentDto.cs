using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Installment;

/// <summary>
/// حذف یک پرونده تقسیط
/// </summary>
public class DeleteInstallmentDto : BaseCenterDto
{
    /// <summary>
    /// شناسه تقسیط
    /// </summary>
    public int Id { get; set; }
}
