/*
 * Names up to thirty parameters of one TextLaboratoryGroup. Slot N matches ParameterNMin and
 * ParameterNMax in TextLaboratoryNormalValue and ParameterNValue in TextLaboratoryValue by number
 * alone, and no shown code checks that match.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TextLaboratoryLabel: BaseEntity
    {
        /// <summary>
        /// Matches the LaboratoryGroup navigation at the end of the class by name; no ForeignKey
        /// attribute is used.
        /// </summary>
        public int LaboratoryGroupId { get; set; }


        /// <summary>
        /// Each label is capped at 200 characters, twice the 100-character cap on the matching min,
        /// max and value strings.
        /// </summary>
        [MaxLength(200)]
        public string Parameter1Label { get; set; }

        [MaxLength(200)]
        public string Parameter2Label { get; set; }

        [MaxLength(200)]
        public string Parameter3Label { get; set; }

        [MaxLength(200)]
        public string Parameter4Label { get; set; }

        [MaxLength(200)]
        public string Parameter5Label { get; set; }

        [MaxLength(200)]
        public string Parameter6Label { get; set; }

        [MaxLength(200)]
        public string Parameter7Label { get; set; }

        [MaxLength(200)]
        public string Parameter8Label { get; set; }

        [MaxLength(200)]
        public string Parameter9Label { get; set; }

        [MaxLength(200)]
        public string Parameter10Label { get; set; }

        [MaxLength(200)]
        public string Parameter11Label { get; set; }

        [MaxLength(200)]
        public string Parameter12Label { get; set; }

        [MaxLength(200)]
        public string Parameter13Label { get; set; }

        [MaxLength(200)]
        public string Parameter14Label { get; set; }

        [MaxLength(200)]
        public string Parameter15Label { get; set; }

        [MaxLength(200)]
        public string Parameter16Label { get; set; }

        [MaxLength(200)]
        public string Parameter17Label { get; set; }

        [MaxLength(200)]
        public string Parameter18Label { get; set; }

        [MaxLength(200)]
        public string Parameter19Label { get; set; }

        [MaxLength(200)]
        public string Parameter20Label { get; set; }

        [MaxLength(200)]
        public string Parameter21Label { get; set; }

        [MaxLength(200)]
        public string Parameter22Label { get; set; }

        [MaxLength(200)]
        public string Parameter23Label { get; set; }

        [MaxLength(200)]
        public string Parameter24Label { get; set; }

        [MaxLength(200)]
        public string Parameter25Label { get; set; }

        [MaxLength(200)]
        public string Parameter26Label { get; set; }

        [MaxLength(200)]
        public string Parameter27Label { get; set; }

        [MaxLength(200)]
        public string Parameter28Label { get; set; }

        [MaxLength(200)]
        public string Parameter29Label { get; set; }

        /// <summary>
        /// Thirty is a fixed count: a thirty-first parameter needs new properties here, in
        /// TextLaboratoryNormalValue and in TextLaboratoryValue, all with the same number.
        /// </summary>
        [MaxLength(200)]
        public string Parameter30Label { get; set; }


        /// <summary>
        /// Declared virtual, like the group's own collections.
        /// </summary>
        public virtual TextLaboratoryGroup LaboratoryGroup { get; set; }
    }
}
