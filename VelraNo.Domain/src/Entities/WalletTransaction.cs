using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;
/// <summary>
/// One movement on a wallet. Amount is a long, so any fractional value must be rounded before it is
/// stored.
/// </summary>
public class WalletTransaction : BaseEntity
{
    public Wallet Wallet { get; set; }
    [ForeignKey("Wallet")]
    public int WalletId { get; set; }

    public User? Creator { get; set; }
    /// <summary>
    /// CreatorId is non-nullable, so every transaction must name a creator even when the navigation
    /// is not loaded.
    /// </summary>
    [ForeignKey("Creator")]
    public int CreatorId { get; set; }

    public Reception? Reception { get; set; }
    /// <summary>
    /// Reception, reserve time and bank links are all optional; any combination may be null.
    /// </summary>
    public int? ReceptionId { get; set; }

    public DoctorReserveTime? DoctorReserveTime { get; set; }

    public int? DoctorReserveTimeId { get; set; }

    public Bank? Bank { get; set; }

    public int? BankId { get; set; }

    public long Amount { get; set; }

    [MaxLength(500)]
    public string Description { get; set; } = string.Empty;

    public bool IsArchived { get; set; }

    public WalletTransactionType Type { get; set; }


    public int? AccountDocumentId { get; set; }

    /// <summary>
    /// این تراکنش که صورت میگیرد 
    /// باعث میگردد که حسب 
    /// پرداخت
    /// یا
    /// برداشت از بانک
    /// </summary>
    public bool FixReceptionBalance { get; set; }

    /// <summary>
    /// توسط مدیر تعریف میگردد و باعث میشود در گزارش بدهی بیمار لحاظ گردد
    /// </summary>
    public bool IsReceptionDebt { get; set; }

    public DateTime TransactionDate { get; set; }

    /// <summary>
    /// آیا بازگشت وجه به مریض صورت گرفته
    /// این شرط فقط در زمینه های خرید محصول و مرکز درمانی استفاده میشوند
    /// </summary>
    public bool RefundToUser { get; set; }
}
