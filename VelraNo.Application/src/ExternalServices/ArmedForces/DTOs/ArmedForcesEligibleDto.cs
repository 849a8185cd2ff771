/*
 * Eligibility check by national number. Response carries the member's identity, coverage and
 * status codes with their titles, disease entries, guardian fields and an image string.
 * ResponseSecondByError holds only a Captcha.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesEligibleDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
    }

    /// <summary>
    /// Kept apart from Response: its single Captcha field is its only member, so it shares nothing
    /// with the normal result.
    /// </summary>
    public class ResponseSecondByError
    {
        public string? Captcha { get; set; }
    }

    public class Response
    {
        public string? NationalNumber { get; set; }
        public string? Name { get; set; }
        public string? LastName { get; set; }
        public string? BirthDate { get; set; }
        /// <summary>
        /// Gender is a non-nullable int, so it reads 0 when unset, while the other code fields are
        /// int?.
        /// </summary>
        public int Gender { get; set; }
        public string? RelationType { get; set; }
        public int? RelationTypeCode { get; set; }
        public string? Mobile { get; set; }
        /// <summary>
        /// Each code pairs with a text field: IsCovered with IsCoveredTitle, EsarStatusType with
        /// EsarStatusTitle, and RelationTypeCode with RelationType.
        /// </summary>
        public int? IsCovered { get; set; }
        public string? IsCoveredTitle { get; set; }
        public int? EsarStatusType { get; set; }
        public string? EsarStatusTitle { get; set; }
        public string? Age { get; set; }
        public string? Address { get; set; }
        public Diseases[]? Diseases { get; set; }
        public int? InsuranceNumberSarparast { get; set; }
        public string? NationalNumberSarparast { get; set; }
        public string? NameFamilySarparast { get; set; }
        public string? MemberImage { get; set; }
    }
    public class Diseases
    {
        public string? DiseasesDesc { get; set; }
        public string? DiseasesValidDate { get; set; }
        public string? DiseasesCode { get; set; }
    }
}
