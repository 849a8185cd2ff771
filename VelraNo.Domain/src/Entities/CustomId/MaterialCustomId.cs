/*
 * Maps a material to a custom numeric id within an office or clinic.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities.CustomId;

public class MaterialCustomId : BaseCenterEntity
{
    public int MaterialId { get; set; }
    public int CustomId { get; set; }

    public Material Material { get; set; }
}
