/*
 * Stores one patient's recorded results for a TextLaboratoryGroup on a LaboratoryDate, as up to
 * thirty text values. Value N is read against label N in TextLaboratoryLabel and range N in
 * TextLaboratoryNormalValue, and the row may point at the reception it came from.
 */
using VelraNo.Domain.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TextLaboratoryValue: BaseEntity
    {
        #region Relations

        /// <summary>
        /// The group and patient keys are non-nullable, so every result row needs both.
        /// </summary>
        public int LaboratoryGroupId { get; set; }
        public virtual TextLaboratoryGroup LaboratoryGroup { get; set; }

        public DateTime LaboratoryDate { get; set; }  // تاریخ آزمایش 

        public int PatientId { get; set; }
        public virtual Patient Patient { get; set; }

        #endregion
        /// <summary>
        /// Values are free text of up to 100 characters, the same cap as the normal-range bounds,
        /// so both "5.2" and a word fit. Checking a value against its range means parsing both as
        /// numbers rather than comparing strings.
        /// </summary>
        [MaxLength(100)]
        public string Parameter1Value { get; set; }

        [MaxLength(100)]
        public string Parameter2Value { get; set; }

        [MaxLength(100)]
        public string Parameter3Value { get; set; }

        [MaxLength(100)]
        public string Parameter4Value { get; set; }

        [MaxLength(100)]
        public string Parameter5Value { get; set; }

        [MaxLength(100)]
        public string Parameter6Value { get; set; }

        [MaxLength(100)]
        public string Parameter7Value { get; set; }

        [MaxLength(100)]
        public string Parameter8Value { get; set; }

        [MaxLength(100)]
        public string Parameter9Value { get; set; }

        [MaxLength(100)]
        public string Parameter10Value { get; set; }

        [MaxLength(100)]
        public string Parameter11Value { get; set; }

        [MaxLength(100)]
        public string Parameter12Value { get; set; }

        [MaxLength(100)]
        public string Parameter13Value { get; set; }

        [MaxLength(100)]
        public string Parameter14Value { get; set; }

        [MaxLength(100)]
        public string Parameter15Value { get; set; }

        [MaxLength(100)]
        public string Parameter16Value { get; set; }

        [MaxLength(100)]
        public string Parameter17Value { get; set; }

        [MaxLength(100)]
        public string Parameter18Value { get; set; }

        [MaxLength(100)]
        public string Parameter19Value { get; set; }

        [MaxLength(100)]
        public string Parameter20Value { get; set; }

        [MaxLength(100)]
        public string Parameter21Value { get; set; }

        [MaxLength(100)]
        public string Parameter22Value { get; set; }

        [MaxLength(100)]
        public string Parameter23Value { get; set; }

        [MaxLength(100)]
        public string Parameter24Value { get; set; }

        [MaxLength(100)]
        public string Parameter25Value { get; set; }

        [MaxLength(100)]
        public string Parameter26Value { get; set; }

        [MaxLength(100)]
        public string Parameter27Value { get; set; }

        [MaxLength(100)]
        public string Parameter28Value { get; set; }

        [MaxLength(100)]
        public string Parameter29Value { get; set; }

        /// <summary>
        /// The last of the thirty value slots, lining up with Parameter30Label and with
        /// Parameter30Min and Parameter30Max.
        /// </summary>
        [MaxLength(100)]
        public string Parameter30Value { get; set; }

        /// <summary>
        /// ReceptionId is nullable, so a result can be stored with no reception; unlike the group
        /// and patient navigations, Reception is not declared virtual.
        /// </summary>
        public int? ReceptionId { get; set; }
        public Reception Reception { get; set; }




    }
}
