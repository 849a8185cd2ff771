/*
 * Administrative cost record for an office or clinic, with a title of up to 150 characters, a
 * free-text comment and the accounting objects that reference it.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.AccountingObjects;

/// <summary>
/// حسابداری - هزینه اداري
/// </summary>
public class AdministrativeCost : BaseCenterEntity
{
    /// <summary>
    /// عنوان
    /// </summary>
    [MaxLength(150)]
    public string? Title { get; set; }

    /// <summary>
    /// شرح
    /// </summary>
    public string Comment { get; set; }

    public virtual ICollection<AccountingObject> AccountingObjects { get; set; }
}
