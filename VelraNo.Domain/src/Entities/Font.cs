/*
 * Stores a font's raw bytes in Data along with its naming fields. Name, Title and FontFamily are
 * required, and every string is capped at 450 characters.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class Font : BaseEntity
    {
        [Required, MaxLength(450)]
        public string Name { get; set; }

        [Required, MaxLength(450)]
        public string Title { get; set; }

        public byte[] Data { get; set; }

        [Required, MaxLength(450)]
        public string FontFamily { get; set; }

        [MaxLength(450)] public string DisFriendlyName { get; set; }

        [MaxLength(450)] public string IconDisFriendlyName { get; set; }

        /// <summary>
        /// The MaxLength attribute written above the doc comment still applies to CssBundleAddress,
        /// because an attribute binds to the next declared member.
        /// </summary>
        [MaxLength(450)]
        /// <summary>
        /// /blazor.css(or) styles.css
        /// </summary>
        /// 
        public string CssBundleAddress { get; set; }
    }
}
