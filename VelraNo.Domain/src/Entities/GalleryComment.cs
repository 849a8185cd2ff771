/*
 * Records one doctor's comment on a Gallery entry, with text capped at 500 characters and a
 * CommentDate. DoctorId and GalleryId are non-nullable, so each comment needs both a doctor and a
 * gallery.
 */
using VelraNo.Domain.Common;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class GalleryComment : BaseEntity
    {
       

        #region Relations
        [MaxLength(500)]
        public string Comment { get; set; }
        /// <summary>
        /// CommentDate in GeorgianDate 
        /// </summary>
        public DateTime CommentDate { get; set; }

        /// <summary>
        /// Here ForeignKey sits on the scalar key and names the navigation, while other files tag
        /// the navigation instead; both placements declare the same link.
        /// </summary>
        [ForeignKey(nameof(Doctor))]
        public int DoctorId { get; set; }


        public Doctor Doctor { get; set; }
        [ForeignKey(nameof(Gallery))]
        public int GalleryId { get; set; }
        public Gallery Gallery { get; set; }
        #endregion
    }
}
