/*
 * Maps a secretary user to a custom numeric id within an office or clinic.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities.CustomId;

public class CustomSecretaryId : BaseCenterEntity
{
    public int SecretaryId { get; set; }
    public int CustomId { get; set; }

    public User Secretary { get; set; }
}
