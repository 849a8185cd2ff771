using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Sepas;
/// <summary>
/// Stores a ServiceId and Pid pair, each up to 500 characters.
/// </summary>
public class SepasPackage : BaseCenterEntity
{
    /// <summary>
    /// شماره فاکتور مربوط به پکیج
    /// </summary>
    [MaxLength(500)]
    public string ServiceId { get; set; }

    [MaxLength(500)]
    public string Pid { get; set; }
}
