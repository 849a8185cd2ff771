/*
 * An expertise lookup with a required title of up to 200 characters, an optional comment, and a
 * Maxa title and two codes. It links to its doctors, to gallery image types through
 * ExpertiseGalleryImageType, and to custom codes through ExpertiseCustomCode.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Domain.Entities
{
    public class Expertise : BaseEntity
    {
        [Required]
        [MaxLength(200)]
        public string Title { get; set; }
        [MaxLength(100)]
        public string? Comment { get; set; }
        [MaxLength(500)]
        public string? MaxaTitle { get; set; }
        [MaxLength(100)]
        public string? MaxaCode1 { get; set; }
        [MaxLength(100)]
        public string? MaxaCode2 { get; set; }
        #region Relations
        public virtual ICollection<Doctor> Doctors { get; set; } = default!;
        /// <summary>
        /// Maps each SpecializedDoctorModules value to a string for this expertise.
        /// </summary>
        public Dictionary<SpecializedDoctorModules, string> SpecializedModules { get; set; } = default!;
        public ICollection<ExpertiseGalleryImageType> ExpertiseGalleryImageTypes { get; set; } = default!;
        public ICollection<ExpertiseCustomCode> ExpertiseCustomCodes { get; set; } = default!;
        #endregion
    }
}
