using VelraNo.Domain.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;
/// <summary>
/// One wallet per user, holding a running balance plus its transaction history.
/// </summary>
public class Wallet : BaseCenterEntity
{
    [ForeignKey("User")]
    public int UserId { get; set; }

    //موجودی حسابهای پزشک و نگهدار با هم جمع زده شده . برای اینکه در جمع موجودی کل باز مشکلی پیش نیاید، یوزر منشی انتخاب نشده
    public long Balance { get; set; }
    public DateTime DateModified { get; set; }

    /// <summary>
    /// آیا حسابدار موجودی این شخص را ریست کرده است و از این به بعد ترازنامه صفر واقعی نمایش داده شود
    /// </summary>
    public bool IsReset { get; set; }

    /// <summary>
    /// A plain id with no navigation, so no relationship is mapped for it here.
    /// </summary>
    public int ModifierId { get; set; }


    /// <summary>
    /// Starts as an empty list, so adding transactions never hits a null collection.
    /// </summary>
    public List<WalletTransaction> Transactions { get; set; } = new List<WalletTransaction>();
    public User User { get; set; }
}
