/*
 * One stored patient image. It records the image and its GalleryImageType, when and where it was
 * taken and last edited, and an optional comment, file name, group id and ImageType value.
 * PatientId is required, while the doctor, reception and done service links are optional. Related
 * images and history entries hang off it.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public partial class Gallery : BaseCenterEntity
    {

        public int ImageId { get; set; }
        public int ImageTypeId { get; set; }
        public int PatientId { get; set; }
        public int? DoctorId { get; set; }
        public DateTime TakePictureDate { get; set; }
        public DateTime? EditPictureDate { get; set; }
        public string TakePicturePlace { get; set; }
        [MaxLength(400)]
        public string? Comment { get; set; }
        /// <summary>
        /// ReceptionId and DoneServiceId are nullable, so the Reception and DoneService navigations
        /// stay null for an image without them despite default!.
        /// </summary>
        public int? ReceptionId { get; set; }
        public int? DoneServiceId { get; set; }
        public string? GroupId { get; set; }
        public string? FileName { get; set; }
        /// <summary>
        /// An ImageType enum value, separate from the ImageType navigation below, which is a
        /// GalleryImageType row.
        /// </summary>
        public ImageType? Type { get; set; }
        #region Relations

        public virtual Doctor? Doctor { get; set; }
        public virtual Patient Patient { get; set; } = default!;
        public virtual Reception Reception { get; set; } = default!;
        public virtual GalleryImageType ImageType { get; set; } = default!;
        public virtual DoneService DoneService { get; set; } = default!;
        public virtual ICollection<RelatedImage> RelatedGroupImages { get; set; } = default!;
        public virtual ICollection<History> Histories { get; set; } = default!;
        #endregion
    }
}
