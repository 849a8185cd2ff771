using VelraNo.Services.Dto.Requests;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Installment;

/// <summary>
/// ثبت یک پرونده تقسیط جدید به همراه تمام اقساط آن
/// </summary>
public class AddInstallmentDto : BaseCenterDto
{
    /// <summary>
    /// شناسه طرف حساب
    /// </summary>
    public int AccountingObjectId { get; set; }

    /// <summary>
    /// عنوان تقسیط
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// لیست اقساط
    /// </summary>
    public List<InstallmentPartDto> Parts { get; set; } = new();

    /// <summary>
    /// یک قسط تقسیط
    /// </summary>
    public class InstallmentPartDto
    {
        /// <summary>
        /// شناسه سند حسابداری مربوط به قسط (اختیاری)
        /// </summary>
        public int? AccountDocumentId { get; set; }

        /// <summary>
        /// سررسید قسط
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// مبلغ قسط
        /// </summary>
        public long Amount { get; set; }

        /// <summary>
        /// تاریخ پرداخت (null اگر هنوز تسویه نشده)
        /// </summary>
        public DateTime? PaidDate { get; set; }
    }
}
