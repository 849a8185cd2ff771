/*
 * A saved link with an optional title of up to 100 characters and an optional address of up to
 * 500.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class FavoriteLink : BaseEntity
    {
        [MaxLength(100)]
        public string? Title { get; set; }
        [MaxLength(500)]
        public string? Link { get; set; }
    }
}
