/*
 * Holds the normal range for each of up to thirty parameters of one TextLaboratoryGroup as a
 * Min/Max pair of strings. Pair N belongs to parameter N's label in TextLaboratoryLabel and to its
 * value in TextLaboratoryValue, matched by number only.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TextLaboratoryNormalValue: BaseEntity
    {
        /// <summary>
        /// Matches the LaboratoryGroup navigation by name, as in TextLaboratoryLabel, with no
        /// ForeignKey attribute.
        /// </summary>
        public int LaboratoryGroupId { get; set; }


        /// <summary>
        /// Bounds are text of up to 100 characters, not numbers, so this class compares nothing and
        /// accepts any wording. Comparing them as strings misorders numbers: "11" sorts before
        /// "4.5" because '1' comes before '4', so a range check has to parse both bounds first.
        /// </summary>
        [MaxLength(100)]
        public string Parameter1Min { get; set; }

        /// <summary>
        /// Nothing here requires Max to exceed Min or both to be set; a pair may hold one bound,
        /// both, or neither.
        /// </summary>
        [MaxLength(100)]
        public string Parameter1Max { get; set; }

        /// <summary>
        /// The same Min/Max pattern repeats for each number. Each pair's number must equal its
        /// label's number, since a pair shifted by one would attach a range to the wrong parameter.
        /// </summary>
        [MaxLength(100)]
        public string Parameter2Min { get; set; }

        [MaxLength(100)]
        public string Parameter2Max { get; set; }

        [MaxLength(100)]
        public string Parameter3Min { get; set; }

        [MaxLength(100)]
        public string Parameter3Max { get; set; }

        [MaxLength(100)]
        public string Parameter4Min { get; set; }

        [MaxLength(100)]
        public string Parameter4Max { get; set; }

        [MaxLength(100)]
        public string Parameter5Min { get; set; }

        [MaxLength(100)]
        public string Parameter5Max { get; set; }

        [MaxLength(100)]
        public string Parameter6Min { get; set; }

        [MaxLength(100)]
        public string Parameter6Max { get; set; }

        [MaxLength(100)]
        public string Parameter7Min { get; set; }

        [MaxLength(100)]
        public string Parameter7Max { get; set; }

        [MaxLength(100)]
        public string Parameter8Min { get; set; }

        [MaxLength(100)]
        public string Parameter8Max { get; set; }

        [MaxLength(100)]
        public string Parameter9Min { get; set; }

        [MaxLength(100)]
        public string Parameter9Max { get; set; }

        [MaxLength(100)]
        public string Parameter10Min { get; set; }

        [MaxLength(100)]
        public string Parameter10Max { get; set; }

        [MaxLength(100)]
        public string Parameter11Min { get; set; }

        [MaxLength(100)]
        public string Parameter11Max { get; set; }

        [MaxLength(100)]
        public string Parameter12Min { get; set; }

        [MaxLength(100)]
        public string Parameter12Max { get; set; }

        [MaxLength(100)]
        public string Parameter13Min { get; set; }

        [MaxLength(100)]
        public string Parameter13Max { get; set; }

        [MaxLength(100)]
        public string Parameter14Min { get; set; }

        [MaxLength(100)]
        public string Parameter14Max { get; set; }

        [MaxLength(100)]
        public string Parameter15Min { get; set; }

        [MaxLength(100)]
        public string Parameter15Max { get; set; }

        [MaxLength(100)]
        public string Parameter16Min { get; set; }

        [MaxLength(100)]
        public string Parameter16Max { get; set; }

        [MaxLength(100)]
        public string Parameter17Min { get; set; }

        [MaxLength(100)]
        public string Parameter17Max { get; set; }

        [MaxLength(100)]
        public string Parameter18Min { get; set; }

        [MaxLength(100)]
        public string Parameter18Max { get; set; }

        [MaxLength(100)]
        public string Parameter19Min { get; set; }

        [MaxLength(100)]
        public string Parameter19Max { get; set; }

        [MaxLength(100)]
        public string Parameter20Min { get; set; }

        [MaxLength(100)]
        public string Parameter20Max { get; set; }

        [MaxLength(100)]
        public string Parameter21Min { get; set; }

        [MaxLength(100)]
        public string Parameter21Max { get; set; }

        [MaxLength(100)]
        public string Parameter22Min { get; set; }

        [MaxLength(100)]
        public string Parameter22Max { get; set; }

        [MaxLength(100)]
        public string Parameter23Min { get; set; }

        [MaxLength(100)]
        public string Parameter23Max { get; set; }

        [MaxLength(100)]
        public string Parameter24Min { get; set; }

        [MaxLength(100)]
        public string Parameter24Max { get; set; }

        [MaxLength(100)]
        public string Parameter25Min { get; set; }

        [MaxLength(100)]
        public string Parameter25Max { get; set; }

        [MaxLength(100)]
        public string Parameter26Min { get; set; }

        [MaxLength(100)]
        public string Parameter26Max { get; set; }

        [MaxLength(100)]
        public string Parameter27Min { get; set; }

        [MaxLength(100)]
        public string Parameter27Max { get; set; }

        [MaxLength(100)]
        public string Parameter28Min { get; set; }

        [MaxLength(100)]
        public string Parameter28Max { get; set; }

        [MaxLength(100)]
        public string Parameter29Min { get; set; }

        [MaxLength(100)]
        public string Parameter29Max { get; set; }

        /// <summary>
        /// The thirtieth pair is the last; a parameter past thirty has no slot in any of the three
        /// laboratory classes.
        /// </summary>
        [MaxLength(100)]
        public string Parameter30Min { get; set; }

        [MaxLength(100)]
        public string Parameter30Max { get; set; }

        /// <summary>
        /// The navigation that LaboratoryGroupId points to, declared virtual like the other
        /// navigations of this group family.
        /// </summary>
        public virtual TextLaboratoryGroup LaboratoryGroup { get; set; }
    }
}
