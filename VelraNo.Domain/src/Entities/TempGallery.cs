/*
 * Holds image bytes next to a GalleryId that is a bare integer, with no navigation or foreign key
 * attribute.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class TempGallery : BaseCenterEntity
    {
        public byte[] Image { get; set; }
        public int GalleryId { get; set; }
    }
}
