/*
 * Describes a center-scoped treatment area by a title and a code, each up to 200 characters, with
 * an optional TeethIslandType value.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class Treatmentarea : BaseCenterEntity
    {

        [StringLength(200)]
        public string Title { get; set; }//جزئی از دندان

        [StringLength(200)]
        public string Code { get; set; }

        public TeethIslandType? TeethIslandType { get; set; }
    }
}
