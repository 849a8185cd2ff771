/*
 * Defines a standalone record with its own Id, no base class and no navigations. Every field is a
 * nullable string: name, service type, symbol, coverage, search clause, description and national
 * code, limited to 500 characters, or 50 for Covered and NationalCode.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class ParaClinics
    {
        public int Id { get; set; }
        [MaxLength(500)]
        public string? Name { get; set; }
        [MaxLength(500)]
        public string? ServiceType { get; set; }
        [MaxLength(500)]
        public string? Symbol { get; set; }
        [MaxLength(50)]
        public string? Covered { get; set; }
        [MaxLength(500)]
        public string? SearchClause { get; set; }
        [MaxLength(500)]
        public string? Description { get; set; }
        [MaxLength(50)]
        public string? NationalCode { get; set; }
    }
}
