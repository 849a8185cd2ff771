/*
 * Keeps one access token string per center with its expiry date.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class CenterAccountingToken : BaseCenterEntity
{
    public string AccessToken { get; set; }
    public DateTime ExpireDate { get; set; }
}
