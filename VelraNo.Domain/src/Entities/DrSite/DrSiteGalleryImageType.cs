/*
 * Marks whether a gallery image belongs to the center or to a service; by default Center is 0 and
 * Service is 1.
 */
namespace VelraNo.Domain.Entities.DrSite;

public enum DrSiteGalleryImageType
{
    Center,
    Service
}
