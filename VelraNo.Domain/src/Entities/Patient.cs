/*
 * Patient is an Entity Framework–mapped domain entity holding one patient's demographic, physical,
 * contact, insurance and referral data. Each optional relation appears as a nullable key paired
 * with a navigation property, either by the "<Navigation>Id" naming convention or by an explicit
 * ForeignKey attribute. The many one-to-many links to clinical, billing and scheduling records are
 * collection properties left null until loaded or assigned. Three helper methods build display
 * values from the linked User record: a full name, a name with a gender-dependent prefix, and a
 * base64 picture with a per-gender default.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// Derives from BaseEntity; no constructor is declared, so every collection property starts out
    /// null and only DisableSmsNotifications and IranianCitizen get non-default initial values.
    /// </summary>
    public class Patient:BaseEntity
    {
        /// <summary>
        /// Non-nullable, so by convention the link to User (declared further down) is required; a
        /// new Patient left unset carries 0 here, and the name and picture helpers all read through
        /// that User.
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// ClinicId and OfficeId are both nullable and have no navigation in this class, so nothing
        /// here ties them to an entity or requires either one to be set.
        /// </summary>
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        /// <summary>
        /// Free-text value with no length limit declared here; no allowed values are enforced in
        /// this class.
        /// </summary>
        public string? PatientType { get; set; }
        public string? PassportNo { get; set; }
        /// <summary>
        /// Non-nullable, so rows that never set it store 0 rather than an absent value.
        /// </summary>
        public int OldId { get; set; }
        /// <summary>
        /// Nullable enum, so "not recorded" stays distinct from any actual BloodType member.
        /// </summary>
        public BloodType? BloodGroup { get; set; }
        /// <summary>
        /// MaxLength caps the column size and fails data-annotation validation for values longer
        /// than 50 characters.
        /// </summary>
        [MaxLength(50)]
        public string? BirthPlace { get; set; }
        /// <summary>
        /// EducationId/Education, JobId/Job and similar pairs below are matched by name convention,
        /// with no ForeignKey attribute needed.
        /// </summary>
        public int? EducationId { get; set; }
        public virtual Education? Education { get; set; }
        public int? JobId { get; set; }
        public virtual Job? Job { get; set; }
        /// <summary>
        /// Paired by name with the MaritalStatus navigation declared further down the class.
        /// </summary>
        public int? MaritalStatusId { get; set; }
        /// <summary>
        /// Height and Weight carry no unit or range check; being nullable, an unmeasured value
        /// stays null instead of 0.
        /// </summary>
        public double? Height { get; set; }
        public double? Weight { get; set; }
        /// <summary>
        /// Nullable, so a missing count is distinguishable from a recorded count of zero.
        /// </summary>
        public int? CountChild { get; set; }
        /// <summary>
        /// Limited to 300 characters by MaxLength, for both column size and validation.
        /// </summary>
        [MaxLength(300)]
        public string? HomeAddress { get; set; }
        /// <summary>
        /// Paired by name convention with the Insurance navigation further down; this is a separate
        /// link from InsuranceFundsId and SupplementInuranceId.
        /// </summary>
        public int? InsuranceId { get; set; }
        /// <summary>
        /// Limited to 100 characters by MaxLength.
        /// </summary>
        [MaxLength(100)]
        public string? BookLetNumber { get; set; }
        /// <summary>
        /// Paired by name with the ReasonForReference navigation further down.
        /// </summary>
        public int? ReasonForReferenceId { get; set; }
        /// <summary>
        /// The blank line after this attribute does not detach it; it still applies to SmsPhone,
        /// capping it at 11 characters.
        /// </summary>
        [MaxLength(11)]

        public string? SmsPhone { get; set; }
       /// <summary>
       /// HomePhone shares the same 11-character MaxLength cap as SmsPhone.
       /// </summary>
       [MaxLength(11)]
        public string? HomePhone { get; set; }


        /// <summary>
        /// The attribute string names the navigation property InsuranceFunds; it must match that
        /// property name exactly, so renaming the navigation means updating this string too.
        /// </summary>
        [ForeignKey("InsuranceFunds")]
        public int? InsuranceFundsId { get; set; }

        /// <summary>
        /// The string must match the navigation SupplementInurance as spelled, whose type is
        /// SupplementaryInsurance; the key and navigation names must stay in step.
        /// </summary>
        [ForeignKey("SupplementInurance")]
        public int? SupplementInuranceId { get; set; }
        /// <summary>
        /// No MaxLength is declared, so this column has no length limit set in this class.
        /// </summary>
        public string? Comment { get; set; }


        /// <summary>
        /// No attribute here: CityId links to the City navigation (type IranCity) by the name
        /// convention alone.
        /// </summary>
        public int? CityId { get; set; }


        /// <summary>
        /// Explicitly ties AreaId to the Area navigation, whose type is IranCityArea.
        /// </summary>
        [ForeignKey("Area")]
        public int? AreaId { get; set; }
        /// <summary>
        /// Initialised to false, which equals the bool default, so new patients have SMS
        /// notifications enabled unless this is set.
        /// </summary>
        public bool DisableSmsNotifications { get; set; } = false;


        /// <summary>
        /// Nullable key paired by name with the virtual Reagent navigation on the next line.
        /// </summary>
        public int? ReagentId { get; set; }
        public virtual Reagent? Reagent { get; set; }
        /// <summary>
        /// Paired by name with the AwarenessMethod navigation declared a few lines below.
        /// </summary>
        public int? AwarenessMethodId { get; set; }
        /// <summary>
        /// Nullable, so an unknown diagnosis date stays null.
        /// </summary>
        public DateTime? DiagnosisDate { get; set; }
        /// <summary>
        /// Non-virtual and nullable, so it is only filled when the query loads it or code assigns
        /// it; GetFullName tolerates null, but GetPicture reads User directly.
        /// </summary>
        public User? User { get; set; }
        public virtual AwarenessMethod? AwarenessMethod { get; set; }
        public virtual Insurance? Insurance { get; set; }
        public virtual MaritalStatus? MaritalStatus { get; set; }
        public virtual ReasonForReference? ReasonForReference { get; set; }
        /// <summary>
        /// InsuranceFunds, SupplementInurance, City and Area are non-virtual, unlike the
        /// navigations above them, so a proxy cannot override them to fill them in on access.
        /// </summary>
        public InsuranceFunds? InsuranceFunds { get; set; }
        public SupplementaryInsurance? SupplementInurance { get; set; }
        public IranCity? City { get; set; }
        public IranCityArea? Area { get; set; }
        /// <summary>
        /// Every collection below is nullable and uninitialised, so code that reads or adds to one
        /// must check for null or load or assign it first.
        /// </summary>
        public virtual ICollection<ConsentLetter>? ConsentLetters { get; set; }
        public virtual ICollection<DoctorsLetterToInsurance>? DoctorsLetterToInsurances { get; set; }
        public virtual ICollection<Gallery>? Galleries { get; set; }
        public virtual ICollection<PatientAllergy>? PatientAllergies { get; set; }
        public virtual ICollection<PatientDisease>? PatientDiseases { get; set; }
        public virtual ICollection<DoctorReserveTime>? DoctorReserveTimes { get; set; }
        public virtual ICollection<Reception>? Receptions { get; set; }
        public virtual ICollection<RelatedImageGroup>? RelatedImageGroups { get; set; }
        public virtual ICollection<TextLaboratoryValue>? TextLaboratoryValues { get; set; }
        public virtual ICollection<VitalSign>? VitalSigns { get; set; }
        public virtual ICollection<WaitingVisit>? WaitingVisits { get; set; }
        /// <summary>
        /// A collection despite its singular name; like the other non-virtual collections from here
        /// on, it is filled only by explicit loading or assignment.
        /// </summary>
        public ICollection<SalamatPatientSession>? SalamatPatientSession { get; set; }
        public virtual ICollection<PatientInterests>? PatientInterests { get; set; }
        public virtual ICollection<SharedPatientArchive>? SharedPatientArchives { get; set; }
        public virtual ICollection<History>? Histories { get; set; }
        public virtual ICollection<PatientBalance>? PatientBalances { get; set; }
        /// <summary>
        /// CustomPatientIds through PatientReminders are all non-virtual collections and start out
        /// null.
        /// </summary>
        public ICollection<CustomPatientId>? CustomPatientIds { get; set; }
        public ICollection<CenterPatient>? CenterPatients { get; set; }
        public ICollection<SaleFactor>? SaleFactors { get; set; }
        public ICollection<TreatmentPeriod>? TreatmentPeriods { get; set; }
      public ICollection<DentalStatus>? DentalStatuses { get; set; }
      public ICollection<GeneralHealthInformation>? GeneralHealthInformations { get; set; }
        public ICollection<MedicalCertificate>? MedicalCertificates { get; set; }
        public ICollection<PatientReminder>? PatientReminders { get; set; }
        /// <summary>
        /// Joins first and last name with one space and never returns null; a null User or null
        /// name parts turn into empty strings through concatenation.
        /// </summary>
        public string GetFullName()
        {
            // With User null, both operands are null and the result is a single space " "; with
            // FirstName "A" and LastName null it yields "A ".
            return User?.FirstName + " " + User?.LastName;
        }

        /// <summary>
        /// Prefixes GetFullName with one of two fixed literal strings, chosen by the User's gender.
        /// </summary>
        public string GetFullNameWithGenderPrefix()
        {
            // Lifted nullable comparison: a null User or any gender other than Female picks the
            // second literal, so for a null User the result is that literal followed by "  " (two
            // spaces).
            return (User?.Gender == Gender.Female ? "خانم" : "آقای") + " " + GetFullName();
        }
        /// <summary>
        /// Returns the stored picture as base64 if one exists, otherwise a fixed base64 literal
        /// chosen by gender; it expects User to be set, since User is not null-checked here.
        /// </summary>
        public string GetPicture()
        {
            // Reads User directly, so a Patient loaded without its User fails here instead of
            // falling through to a default.
            byte[] buffer = User.Picture;
            // The property pattern matches only a non-null array with at least one byte, so a null
            // or empty picture both fall through to the defaults.
            if(buffer is { Length: > 0 })
            {
                // A stored picture of, say, 3 bytes encodes to a 4-character base64 string.
                return Convert.ToBase64String(buffer);
            }
            // Only Female selects the first literal; every other Gender value takes the else
            // branch.
            if (User.Gender == Gender.Female)
            {
                // Fixed base64 literal returned when no picture is stored and the user is Female.
                return "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAACXBIWXMAAAsTAAALEwEAmpwYAAAFHGlUWHRYTUw6Y29tLmFkb2JlLnhtcAAAAAAAPD94cGFja2V0IGJlZ2luPSLvu78iIGlkPSJXNU0wTXBDZWhpSHpyZVN6TlRjemtjOWQiPz4gPHg6eG1wbWV0YSB4bWxuczp4PSJhZG9iZTpuczptZXRhLyIgeDp4bXB0az0iQWRvYmUgWE1QIENvcmUgNS42LWMxNDUgNzkuMTYzNDk5LCAyMDE4LzA4LzEzLTE2OjQwOjIyICAgICAgICAiPiA8cmRmOlJERiB4bWxuczpyZGY9Imh0dHA6Ly93d3cudzMub3JnLzE5OTkvMDIvMjItcmRmLXN5bnRheC1ucyMiPiA8cmRmOkRlc2NyaXB0aW9uIHJkZjphYm91dD0iIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtbG5zOmRjPSJodHRwOi8vcHVybC5vcmcvZGMvZWxlbWVudHMvMS4xLyIgeG1sbnM6cGhvdG9zaG9wPSJodHRwOi8vbnMuYWRvYmUuY29tL3Bob3Rvc2hvcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RFdnQ9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZUV2ZW50IyIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ0MgMjAxOSAoV2luZG93cykiIHhtcDpDcmVhdGVEYXRlPSIyMDIzLTA0LTIwVDA5OjIxOjU0KzA0OjMwIiB4bXA6TW9kaWZ5RGF0ZT0iMjAyMy0wNC0yMFQxMTozNzowOSswNDozMCIgeG1wOk1ldGFkYXRhRGF0ZT0iMjAyMy0wNC0yMFQxMTozNzowOSswNDozMCIgZGM6Zm9ybWF0PSJpbWFnZS9wbmciIHBob3Rvc2hvcDpDb2xvck1vZGU9IjMiIHBob3Rvc2hvcDpJQ0NQcm9maWxlPSJzUkdCIElFQzYxOTY2LTIuMSIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDowNDIyM2QxZS02M2EzLTllNGItOGM0Mi03OWE4NWU3YTZiOGMiIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6MDQyMjNkMWUtNjNhMy05ZTRiLThjNDItNzlhODVlN2E2YjhjIiB4bXBNTTpPcmlnaW5hbERvY3VtZW50SUQ9InhtcC5kaWQ6MDQyMjNkMWUtNjNhMy05ZTRiLThjNDItNzlhODVlN2E2YjhjIj4gPHhtcE1NOkhpc3Rvcnk+IDxyZGY6U2VxPiA8cmRmOmxpIHN0RXZ0OmFjdGlvbj0iY3JlYXRlZCIgc3RFdnQ6aW5zdGFuY2VJRD0ieG1wLmlpZDowNDIyM2QxZS02M2EzLTllNGItOGM0Mi03OWE4NWU3YTZiOGMiIHN0RXZ0OndoZW49IjIwMjMtMDQtMjBUMDk6MjE6NTQrMDQ6MzAiIHN0RXZ0OnNvZnR3YXJlQWdlbnQ9IkFkb2JlIFBob3Rvc2hvcCBDQyAyMDE5IChXaW5kb3dzKSIvPiA8L3JkZjpTZXE+IDwveG1wTU06SGlzdG9yeT4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz7NKNKqAAAUh0lEQVR4nL2be7BdV33fP7+19j57n8d9nivdK9myHpZt4Re4YCw7lmnimiRkygQIJtCQTEqcdkKghbaZZqY0U0JpM3FTSNLSmYZM4wy0xs40LyB2jaG2sY2NLVsYC1u2LOnqfXUf59x7ztmvtX79Yx/Jeuu+6Hdmz33svX7nt77rt3/r91hHVBVEuBimN9/FzMRdNLrTuCJFvSOs1iFtk0ZDFK4g1IAwB0VxoceLIaxkGOtYk63l//T28Ln8YYZdhSzLPxpb+1txtboVwMM+zfM/tNZ+6XDQ4zfkJ/lIsI4p16NjGvjQUOnNE0QZPmySZw6vHmuFamHIEHIRwmwODRLySoOB1jBjr198XujvYC7+xOrAIGR4ChScf9CK3GcrlevFmFghNiLbbKXyX1XMtx2eTBxwCeVXTbcfJwQQpSs5mxlmNA8/33HpB0SEwFpUFQBVRVUpcH9/iOqfbpRRMsn6HPx4iQhWX+RpCqvUfWHvTNXfXgsq76h4864OesGRXqDq5FeHA/uWTKJnHPIk4h8R7HRfIMiFxy8Hq0yAoOJrKnK3oB/Ks+BOVQnHgphHit0ccDOskQEK58jynEoY4r0/RYlFOEqbXTq5/Tq5ZXsSzH1S1IE3j6uxDyrBV0CnV1PjlRMgp36Ou0A/443+ukIIlBMTpSKDGC8kFMSVCl6VWhRRj+NTBHjvcd6jOTinVIIIUY8iiLodPoh2ZERfNJn/n4j8W5TXVqw7q+ADRCU2yB8r/mhh3cdVysk7PFVCNpoRdhev85Ts5/LGGGGlwmC9zujAAFEQEFcqVCsV6nHMYK3G5oE17IlPsIu9rNNBaoQ4FFBQ8MqHUd0jyNcQxv7/E9DfNVUMDvsR9bQM8vE+GaDl5EekxpDEfDl/mo/3HuB5PciYaeC9J65UQJWiv+qnX6NSY18ww2eDh7nPPkukAU1qODyc5j9E+KD3TBXwKczJW0v3D0snQADVMMf+bR7Wv4K6yum3PcqI1AixfC57iP+SPk4sAWtpkPqCMAgIrcXp+ZXN1THsqzQ05kG7i3uD75DjaGq9bwmnqaKQWf8HufHPWGiqLn3HWAIBCurARttcUDnkXfFzctYkFKVKSF0i7s0e5ev5y1xpmjSI8JRbnTUGI3JqCzwfPEqMZaOO8JyZ5A+DxxGBASro2ausIKo3Y/SID+y7ZIkkLIEAwaPvdybYjY3WiLrzPjUmDf4s/x5/k/+ALaaJQc5UWs+Zwnlx8pkrdJhn5QD32e8zoDHmfHGBghcXusrAd5DaJ1WEsxfnQlgcAcajGny8MMFfoAWo5+wARYGm1PmhP8L9+U4mZBCLQSl9RpY7Ot2U9kKPPC8wp4XfIuUukCQpnU6PLMvPkL1OB3nU7GGnOUhT6+cnUMH4gjyof1Ft/B/gXB3Ph0tvgwaKYOxjxqV/fKmlq0qFR9wrtH2PzaaJWKHTzTg61WJsZIDxsWF6ScLU1Aw+V+JGhBFhvt2lVo1pNgeJogqt1gKTR4/RHBtiYKBO5IQCzxPmDW7069/0eeeBqEc8/9oFRZLEwb/rxmOotYj6c54dBeRSydCxje/9mdb6f/DNuDOJyoUNJiIgF8dnkm9wxLcYDWqcmF1AvfIrH7qDO7ZvY2SwSpJmTCUBr+05xveeeIE8y3nH9uu5/q1bmVjXJI4jFha6PP/sbr563zdJ0pS146MsFCkxAZ8u3sUoNbrkF9QFBQ0NqXBP7chzf1IpWnhTOeexdYcfKwk4MP6es8djfEEUVTf11t7wskJVfHHhDwRGpcYuf5h/nz5ETEiWFCS9jN//nX/ETe/bDrPz0JqH0QmYuAxE8ZNTUDjMFeMgHjoJFA5qMTSHOfjQs/ybT3+BzHsGBmvM0uOfFLey3W/khHQuqo9KgFAwNP3d22zRfUpNjbPtZvDgE+Ur4Le+84wbBiUhpOPir9bSuSo+g4usPkAFy7R26GlO3UQcP97iE//057jpA7fidk9SZBkmrmFcBJNHEVVMNYI4xB86hvrTLLHVQY5Oc/nP3swvv/4L/OfPfpmBgRqFOGale35HeBZEcwRhev17v5qo2+ZcJ5WzXN4N9H3A5TMvnXHD+oxWdNlnZoO1t3otkEtMHkAQcvV4lG4344oNa3jPT98Eh2coXBnESNxAjEFduRO4XnqaADnjd1XgjSPc8e6b+fqD3+bw4WMwJGTnRAMX1kiBIOtsGkgP/1Gl88qvi4nPeSoAmKpfc4YehfdvyXL/WevTcwZcCEqZ9wvCXKvDze+4iuZlTYqpuXK9jIWwgvrzb5/n0R8/3yXYMM51b7uKV3fvJRxqsNT0WH2CBM17gubt91vrv+XPYi8A6JzlTwKRzwVGlhFYligKxxXrmxAGeA/lHmURY2GR+3M5SsAIl29Ye8pClhrrnSwpLDj/+dznt5x+r0k/DjBeT12BFDsE9/7lTt4YQ5oXVEILVk7PFvuTWILk/phKGJBlBcYsrziiKIK+M/Lhh4M84uQFfQJqgwm1oYTGQA8rfFp1aSmCBIJNhdZkhx/uOUi9FvOOGzZBt/8KeY/YEGywJAsAoL3AjTduZWK8yct7JpmdXMB0y89cClQB0U/VBjNqIxm14QzovwLxdI7xSh6F1/mK/PySbF/AzzvmGynb79nGR1+bYvu117DtlqvJj8z0U0dFaoOICdAiW5LibrrN6Nu28muf/CAbH36EO66/ju4jBW7KYQbM4g1KwFu52S64d0dJ9rDvW1MAkM63Ma4gazR/yVdCzMWCjHM0BNfxmHsitn1sM/cevR46PfLjc2Uwqh6CEAnjxTvAMxQX3OET7Ljr7ey4fROs83S2HEc/20FzXbQlCOAJSLLkl1139mFvA4boE9CduKJ8SN0HjMtYiqtRp9hBS3RNlWLfAtIqh3vnkTLIB2vBmKWbP5QW5Dw+B2118fMJ4ZYq4URIcaJY0qtgioyiFv/DpLFlGGUO+j6gGs0Thd3bxOtVS/WzYgU/7ygOFdhagFdwvj/5U3OQpTvAs6Be8VhsPcAdLiimC6SyRKcoAo7BGr13N2wZSZZOsFXHdMM7vZybMFwSBjSD7jPzaJaivjhnpXWlpe3+cHUF2Jzuc/O4Wb90AigrzxTmrnrmTqoPC5EnN/ITSy0mnIQZDEheSui+chyXz/WVPl2WrmTxS3EILmmR7DtO74UupmaXJdMoOJFb23GZCBsAnfOBV73xEh2yCwuNwU0Jfk6x432tTldO+0XNZVtCWUGyTYfvKO4omNryZInxODXXupna5dAnIB6sbEZYtxwfBUBQvqOdb3iKw4rEpyU2ImUBRf0KmjyCVAp8y7HwdcXNKxItU1Rp5VKr9bZCn4A0LDavZH1QsKNC8rzn2Cd6pK/mBGtO7tECzpXv7yKSqvPBjoVk+xOO/bM23W8rdlhWoCxglKwIt0CfgCzXdavRgTPDQnG0oPdsgsSnWYB3UOSLyirPgVcYCkieb5O+kmBHDRctCS0C4iEP9TLoEyDClcsX10dfoWCdJdnZI58skKqcuqV5xnK0loqBqZTuk1PYNWG/LL9ibRGlCSeLosr6lYssYQYs2Rsp6e6EYDQoy9bGQJ6UkeBSPK2CGYtIXpwjeW4W2zy3rLVcKAzAm1Xh1WuTC2iu9J7vvSlVDFpkpRUYuwQtFeoB3adncO2lRX2L0/TkK6AsLUO5GBRs09J7pku2N8cMmX4EVkDWW5IfMAMhfrJL5zvHsaOVVTH90+CgT4A3sm81JZuaIT+Y0XlsgaAZgC97iZp0y+7SYly4U2RdzMK3jpG+1MKOhKupIojMwSknKAdWVbiCHbHM/908+YECO2IRsWjaQ9OkrAtcYrwZDNGpjPb9k5jGah9jUMSZE9AnoFJhcnWtC8yQJd+X0fraHKZuwQiqDu21S6d4KR3HYlr37aO3cw67NlpV81eEUOwk9AkI52XfKu0ub8JDsDag/Y0Wvee7BKMVxAb4ThtNOhBUzp8eq2JHY/KXZpn7yhsEY8sN+S4EAW8I5MBe6BMwn5tJRV6XVT5/I5GAh+zQDEqGhBGg+LnjZWgcBJxDeyUGcvJ9k2jukVqwqitTun7ttJPwFThVE+wQqH9O/eoeGlMPJrIQeLKZE/gsQeI6mqf4mSNlldiGpSUYg1QiSDq4o5OIcZhqpYwEVxFewYrbVRsZnYWTBRHnCa37v8vMhi+KshhpQT353DRuYQ6CELIufuYoqEeiGBD83BTuxEFUC9SEZbdoleEDJezaxwYPln8HAO0q4PQ7JmHlx/JEkKJACocPKmUSHICIRcRTzLcxaYKJa9A7juktYAZH0d5C6RtsAARImCFW0NQjCwkahRCFK7YIq0IeBo/M1oU6J5OhXpMsH3lZg/B7KypbWYNJUoL5DljB7pkiHHQEGwN8t0yRJQjQoqBoz1H0FsoIsXUCzZLSMYpBe55wY0xljaKvTqHDDaSbIp0U7EpeUwM+P1BUZr+VDswCJ8vinf2IOgpb+18uHr5FWEb1FrC9BGOEg791D+0br2Psvm/wlvG/JYq7dNrNN+uCpkznTBhhotpZ1WJBcyUsTjDyXsvkrXeT/8bPUnniBaqf+R8UnQTi5eUE3lrCtv+LRntOfT8WEVVl9qaPIlrgg9qaBT++zzutLWVHUDEERU7zldc49vM/xY++/AmKGUDgshOvsvnAXzKc7kHFkpohvKmUZ4TEUhlugjGocxjNCYp5UKVT3cL01Xcxv/4yTFYaR+UX/4iB+x+lt20PritanexWK+MXXMMuTKkrduLcFzr7oBUZ3/l6/LB5tLs3Tuykpij9F+M3FTbw8izM6fRy1lqd+5j18/7a7uHo3XF5ztBPYL1dzbP2/Yn1nJ+Pd5xnI9hMVLYzmiMtgbg4aYyiWPGjQHrqR9uC1zA1twyE0DmXUQmXfQsieD32YLY21bH30MarTs3TG1+DCcFFECAIqf5WG+YtJVIDKmydE9lz/26ceNEa3GJHXzEUqpEpZ5h5szxEnPV7ddj1P7riTH137Vmh3GJmf4+qrBtm8oY4RaCeGrhVChYGsRSM/RORmsUUXgMbYMNSGScJxevEgXiB2jkalIC3g9YM5+w6k5GOD+GbI2hf3c9VfP8SGJ55BBBbWjnGpg1GqgqI7vJonTv7vyl2fLwnYe9unTqPKE7jqvZoE/wLNz8jfVYTAFTTm54mSHoc2bOLp23+SnTfdQh6EjMycwKonyZUs96xbE3PlFXXWNCMCK6S50PNCVp6nJCtgZBDWN8tkMVCIpKASONIcjs843jicM9NyVGMhMCX53TXD+AAuf/IHXP3XDzH+4ksgQm94mLwWlycDTnGhQIhE7msu7H6orIuX2PzkF0oCpt75S2/O3yguo9FL1+yRSn0CdXhjqGQZQ3MzJLUaR9dvYM/V1/L8229lZmSMkZkThFmK9mP8fjuQbs9hDIyPxYyPRYwMhtRqltAajIE0F+qRY2KtxznIcugkntm2Z2q2YLrlsQbiSM6ImsUrPgjoTAwQdgquePxZJnbuYvTVvQwcOkpvZJhssIE4V/qXpHBVe+waGxevnx7srXnuz0sCOtf84hnmEmrKQm3i7lk7fr/RnKHWDALsfPut/PCGmzh02UYW6g0G2m2qvQ7+AsnNyc5Ykjq8Qr1qadQD6lWLMUJgDSPDAfWakjul0/N0ekqSKoGF6BKND/EeF0d0m3WMg8HJ46x/ZidX/c1DxHNtFibW4qgxHB74l8PZ7v+Uu+oZcU784sMlAfM7fu8sxQ24jJle9uXGiSP/uDc0yF/9wkd56bq3UkkzBtotgiJHl9hIcE4pnJKmHhHYsCFmcDAg65cLrYXACotIFs9EP5ROBxv0mpbmKye45Q++xNirbzA9ftnDRdT96SAW1J+p71Xf/f2SgLRx/Tkyrc8Jcsf+Gz6y689/9RM3HJpYw/ixo+UR9uV2UPq6FoWy4fKY0dGAXm8Z7biLCBeFzsQIeLjt3j+b2vrQF97Ss9l0YWrnlCPHp58tt8FvfvjXziPME+U5h7be/v6ZkcEfjB0/Hq908gB57hkZDhkeDkhWc/JwKtCK5rpk9ZjD27e9zzR+ZdpXQM25RZVx+pHgU9c1zicNbyCe/7vXthyc/anZoTuf7LFApPmym52lpQpDQwG68nbhuRqrkscxnbEqP/GlL77/7f/9n393YWILZQf3PJ/2336zHwq39l1QaOrnicPuU1sXpu7YXY8fSyUk8sWylPdeiSJDFBmKYnVXX1TJa1VQYcP3J+8ePHbsfwM0ju696LjykBThBa4AS4XUxDR87/Gt+eEr46I4mJzn2Oli4BWCQLBWlnVW4mLIBhqYJF3Y/PQz20eOHH0grZ/Pqs/Fov1taiyBur2bkqnNo0Xr0ZQQJ4YlHabr90xPxgkrhaiiYUBab1A7dGzXxNM7N8bz89/LGnUWW9tY0oaTSYjgi/XJiTvXMf/bxkBqF1+uFim3Qu91SQ2iCyGt1vAIE4f2f2F810tvlV46kw/Uz4oEL44lESCqFGJJTcha7fzHTZ2pqxtZ+kJuAgq5dMfHWiFNlSxTrF0+Ay6qUNSqNBZab4w/9dzNa17f+ynfqOGq0ZILJsuoLpTnfFMbEBZuz2ULszetK+Y+GPviSCGWwtgL7hIikBeehY4jCJbmB9QYXBxRxBG23Zkb37//nk17X90Szsx9P6vVULuEI3OnYUVV0MIYCjEM5MmD49nc+rV56+56kb6IwEky/Fm2HgbC9HROr+eJInNhEkTQwFLEEUU1BhGiudae5mt7P7Zm956R+rHjf+LDoLwHy/5C6YpbLiqQmwDvhUaRPFDzxQNJJdyWiflgJuH7UhPcVBhDbgOMBxN4XDdn8nDGlZsiKhUhdYKI4AOLq5Qq2awgSDKi9sLLYbf7l5Wj0w8EefpCYJRcKuS1mFCKRX836MdGwEmoQIFFjSVU96NI09+1Wfq7LteJvGZ3SJ7+vW7UuDbXcEMe2fGskw29sR9dPxESiccX2jJ5PhW3upOVzuwrXsKddiZ7PDLZpAaK62UU9SpFZNGUFU/8JP4f8VHfrvXd+p4AAAAASUVORK5CYII=";
            }
            else
            {
                // Fixed base64 literal returned when no picture is stored and the user is not
                // Female.
                return "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAACXBIWXMAAAsTAAALEwEAmpwYAAAFHGlUWHRYTUw6Y29tLmFkb2JlLnhtcAAAAAAAPD94cGFja2V0IGJlZ2luPSLvu78iIGlkPSJXNU0wTXBDZWhpSHpyZVN6TlRjemtjOWQiPz4gPHg6eG1wbWV0YSB4bWxuczp4PSJhZG9iZTpuczptZXRhLyIgeDp4bXB0az0iQWRvYmUgWE1QIENvcmUgNS42LWMxNDUgNzkuMTYzNDk5LCAyMDE4LzA4LzEzLTE2OjQwOjIyICAgICAgICAiPiA8cmRmOlJERiB4bWxuczpyZGY9Imh0dHA6Ly93d3cudzMub3JnLzE5OTkvMDIvMjItcmRmLXN5bnRheC1ucyMiPiA8cmRmOkRlc2NyaXB0aW9uIHJkZjphYm91dD0iIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtbG5zOmRjPSJodHRwOi8vcHVybC5vcmcvZGMvZWxlbWVudHMvMS4xLyIgeG1sbnM6cGhvdG9zaG9wPSJodHRwOi8vbnMuYWRvYmUuY29tL3Bob3Rvc2hvcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RFdnQ9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZUV2ZW50IyIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ0MgMjAxOSAoV2luZG93cykiIHhtcDpDcmVhdGVEYXRlPSIyMDIzLTA0LTIwVDA5OjIxOjU0KzA0OjMwIiB4bXA6TW9kaWZ5RGF0ZT0iMjAyMy0wNC0yMFQxMTozNzoyMSswNDozMCIgeG1wOk1ldGFkYXRhRGF0ZT0iMjAyMy0wNC0yMFQxMTozNzoyMSswNDozMCIgZGM6Zm9ybWF0PSJpbWFnZS9wbmciIHBob3Rvc2hvcDpDb2xvck1vZGU9IjMiIHBob3Rvc2hvcDpJQ0NQcm9maWxlPSJzUkdCIElFQzYxOTY2LTIuMSIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDozMzc4ZWJjMC0yYzhjLTM3NDgtOTJlNy0xNWE2YWJjOWExMDUiIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6MzM3OGViYzAtMmM4Yy0zNzQ4LTkyZTctMTVhNmFiYzlhMTA1IiB4bXBNTTpPcmlnaW5hbERvY3VtZW50SUQ9InhtcC5kaWQ6MzM3OGViYzAtMmM4Yy0zNzQ4LTkyZTctMTVhNmFiYzlhMTA1Ij4gPHhtcE1NOkhpc3Rvcnk+IDxyZGY6U2VxPiA8cmRmOmxpIHN0RXZ0OmFjdGlvbj0iY3JlYXRlZCIgc3RFdnQ6aW5zdGFuY2VJRD0ieG1wLmlpZDozMzc4ZWJjMC0yYzhjLTM3NDgtOTJlNy0xNWE2YWJjOWExMDUiIHN0RXZ0OndoZW49IjIwMjMtMDQtMjBUMDk6MjE6NTQrMDQ6MzAiIHN0RXZ0OnNvZnR3YXJlQWdlbnQ9IkFkb2JlIFBob3Rvc2hvcCBDQyAyMDE5IChXaW5kb3dzKSIvPiA8L3JkZjpTZXE+IDwveG1wTU06SGlzdG9yeT4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz4kjzbdAAAUTklEQVR4nLWbeYzd13XfP+fe3/aW2Wc43CmSokNR+1bJS5zaQiw7spLArl3bMdw2rpukKtpaKNAmjZM4cJsUbaK0CdIEdbM0qNNAtlyjdRoXliDLslRrsUVRGyVxHZIz5Oxv/y33nv7xHkekuMzqL/AwmDe/37nnfu89yz3njqgqIlwVu258ns03vEg7jckbw6hzlEJHmiXESQ0nCkFAGhbkWuLWxiOM1Z5hZjqlYgxqLTnsd6ofjY25q1wu7wY2qWoZUFVtiMhkofqaFMWTQRR9w6ueCUQoRPAi9OULTGy7i9fk0xhtgXhsHuDiFI9gQkfaDglmK8TWsHjNKY4eeBOKEPTyE9Rf/3WCq099bdDeTzGGQvX2Av4oK4o7rLWUKhVEFa+69LwR6VPYEhpzm8Txp5z3fyjwmKr+qoo8rZcfZkNgNlKYAqgSmhwxgoj8SkvkucL7OwD6koRA5KLJL70HqCree3rr9X4PTwn8b6NaZZldulZsKAGiHm9DGsUIWb35gPfu31gRUMUaQ2AM3vvVyfT+PuvcpIp5jwYGZGP3w8YSIB4xNpyU63+h3nS/I3LpZNeivkIVl36XpnywoIrR1ZF4NWwcAcq4zcM/CItSs79x8I8CX4tVQgBEBO89ThVj1jCkCLkkjMy88n/K+Zm/TMP+vaj22FyfbazfCYokKvIf8PqAVUsWlUmyKSyKKswt1Gm2Mpz3nA3rjPWVqVYiSuUSxloA1HtarQ6NRpsiL1BVQCiVIwaH+gkCS06Vvvwke+rf+MQLyS9+IqD+MMI/Bp0BWdvWWg8BRhSxxaec5U/xEok6OslWKs3D9HeOMJ9GzM3Nc9tNezjwjm309yU0m01qTeXUqQVOHj9Fu9kBlLiUsHX7Jm667QDjW4YplRNazZSjb57i4POvUKnEDAz109YxtjSf52TfYRajXR8zvv4xRR40Xh66QqT7URAgKBL6MPu6CYv71AuoJ4s2UW2+zjuOfpFOo0bL9/NrD36Iez98J1QS8AUkVUiGSKfmeenQEU4cOY1Tz/ZdW7jxxj1Ut45CKQbTW9F2ynP/9zl+79//BbX5OtWBKqV0lrH2y8wm16F2EePs74qTT7pS/iFEZ39kBAiACtbm+03gniiQMXyXdjUh4Nl+5s+I0rMcWezjwQfex70P/BS8cYZ8bhGCkGDTEJI2iQdL3H7f3dwe9oYvHNSbUGugCzVUu+NJEnHHP/gwn00zfufX/phKXxknIX3ZBIHvoGoARS13ShZMBs7+JMZ/B125n1nZkwKqgjr7EQmyV21QjOHt0p+LoJ/+xstUmq9zLh9h395x7r/vTjh2lrTZwXuHlPpQY3F5hmt0cGdmcCemup/T07haC+c8vufbPODaGbxxlPfd/25uufsm5mcXcBITuwVC30Dl/Pop5DYMI/e4JMU/FdErZn9rIsCo4kUeEBd+DQX1woVex5uYuDOB8W0WainvvGs/lc2DZItNRAQRA0EI6lmV1xZwrRQGK9z5nptoNTqoGIzmWM3RC9UXxTvBVrL/KEnxW+o9lDoQp1f+sAITEDxBpflZ5+wf6JWSEFWCotblRIQdW4ffmoEqiAFje959lTAGsozxsQGCJAbvAdOb/KXyFEED96+CPO4k05u+mJRaWPHoFXbEsgRsv/nZDw5f+8aXm/OjXC6xOQ/rs+7wRihHIUuG3CNliYy1oHDEUUQYhuAzclOhMAlGs0ufVciijEpW+o3rD153+uzxfV/OW2VMUFz67Bd6BGza9+glUjS3hOX4muE9U4906gNXnTyAigUEVaWT5pdqhbLssfNKMIa0k1EUjoCcdjBMYUokReeyj4sK3ni8uv8i3r9sE/e0RO6yuUIAcO2e0xcL8AaCNlkfX0nTkZIvAmSZHNzZbmKTZQVFXnRDGXR3gV9n/m4E7zx5lmENZKaKl4CrZT/qLBhl/Pbnv2KKzn5XlxT79qfe0SVg9vQdF33t85Bo69QXgvLkO7VYvl6ACM5WabYyNo+PcdvNu6He7gnzEIRIEPXsdw1YaHDDLdeyfddmatNHcEPx8ubUW7C8nVyTnRv6/dbpsX9kot5OvAABQHnb6xe8J3jx1+WR+02fBss6bSOg3vFGfYyTkw3+xWfvYded+8iPTYEI6h02GUKCCC0uY7MrgKs16b/hGj7wMz/B7//rZ5isGLKBgD6jOH91BX1qsSPF54aH5/4qyHj07Y48AMjKFzgIAePlS6ZYWYrgPLSaTX7qbw0xPno3733Xfmh16AY8RYyFqLS2CLCkk4GFOrfdfYCfvv8upsaH+MrpNh0MoV1uJwjiFedb/1ZdcdfbF1RUlRs+/PWlLwz8OKJPrFS3E/MBv3T3Ar/9uXnI+3FzbYosQ4zpRQLBjmyFIALvVjXvi6AggcEUC1Be4KGv9PEb3xpl53CxssxCALGfcp6/PE/ZK//rZ7qZxCCeITwD4hHRB1e6VgoUhXDHdR0gw8+2UfUXePsNLF5I93zgah1opdy5PyUOFb+MCVykrHefrxjHgHH0m+5iGICZpOBsqWAxyq8X+NmVBqvzYf7EVAzOUnhdCv9LT6j2MsB1QrolM1c4MIYTZyPamcGsokJkVe7sRMUHZpOchbhr9gagPjtK7dw47Vb105jVbdOBkudvXk5w00JkM9QV3eytpzTqUefWngP0IDZAO02CogUt4ZuHSlizOrFqHZ1G8pn26RHaU4NAj4DR6gKb+2fpC7KPen9JsLwqRqueZycqfPugg+w0Pku7jq+rdncHeIdsAAG+1cB0TnHwpZzvHq2wuX91i+W8oRwU928arg2ODDSBHgGxLQiMvssh+1armBGlmYe8cK4MYYZ3b4u1PQLWC1XF5TmUUg6eSzjbjImDVRZYAQf9WPlAEPX0B2iWc9LA3WPWYKqqMFjKefr4MLiQ8nAd795abaWbJ6wPgi+UUmURInjy2DClwK/paCHOkJv8J9NKDegREM4NIVn0bl0LA8DWvoynz1T55H+7iWcOjxInxcW2uVTAXCuUoFLw4skRPvent/DNI0PsHLj8OWBZSdYjuX1nuNgH9AioDSwGKnqTrKKS8nZsrmT8j+e38MuPXgOhI+h5524lSdF1MGAEKBX8u6d38OUndjKU5FizNnkGUG8OLCTp9vO/05dFuwXdcsXz/jI4v8Bbx1qod6RNi5zP0ES6PmAdmaAYoCl0Wimjm9sYAb/GKuh5rSpwLfQICNJk90pLSFdDNVaOzwYcnQuh1DMnkW5o9K43kzUggXOzcGQK+krrVhNRIXdmD/QIKEy6Zf1iIQ6UyYWAZyYSqPheBcxAkaNF/lZ+sBp4YAiePQHHpqASr19PNZ6wE22DpZqg7F2/2K69VxPHX/2gCosBcdwrgvgC8k63NrhK2ABI4ZGnul5kLRxeDio6Aj0CVNi6IUKBLf2Ox14t8T8PVWEkX9oFmrZWXxT1wDh874fwte/BjtF1uZK3ow/eqgpvWI/QCJRizx8/MQBtS5x41ARop42mbQhW3ouxvWTlP/+1knsIN/I2g3RX4rwJrK1ScRl4hZ1DBd9+rcQfPjYEYwWCoOrwzcWVJ+8O2CZ89Vvw1adgz/jaC0qXheLgvAngj2+gaAC2DRZ88a+HeO75AaJBj9gQbdfQVh0JlylpqWKHLScOGv7lnytDfWA3tJEPgizAW1v/5EYKV4XhsuNcLeLhZw2EHSQMuzX7xWnU5b1GyeVIUAhjKGU88p0Fjk4Ztg6uv656IUShMG4GegSUstLExonvovBCuQR7+hswN4sWBSYuo3mGn5u8oFt0wcxEIEygyGHqFLv7mvT1W/L1n6UuhhpsuT0BPQIaffXjS9WNjRpDIQk8144VkDvy+Wl8p4nEJcg6uLlJROj+bgMkiLpn/lYNN30SWhl7NwuDiSNz60/SLtAMbx2c3XIUekXR3LqJQMMjAnvXyoFI10k1WhlRaGj7EjsHU27dXIcsQVXJF+cwcQkTJ0hjHs06mMoAxCW0yNF2HW3Xu8lTlnDjtpS9YwUvT8b0By1anYKhgYQwMPi12oSAUWm22+4wnD8LOIsG7nm/mhh9yeSVWqPD5rEKoRUmjqf87P4ZhsdaNFOLGINYi8/aFLV5imadbOY0+eRRdG4SPzfZnbwNwViyDBgq+PitdaaPNSiXQm7aP0ajkZNlay+wqDeI8OLwjtl56O0An3SwneQ7PpOPr+UWlirMzDf5yL038PMfu40Xj6X8v8ef5JcO/A3USihlhG4MW6oW9WxfknJ3xe3FQV5FYKbDzx14k4lfuIf3ffBdvPuGhIf+5CV+978+z5ZNVYxZPQnWGdrV5hPzgw2WCCjP95EbfbxjVrcHRIROmjG30GTLpgF+7qevJ4nhwO6Yd+6/h+bpmNrZb9FfnKSwfWS2D8Wy1CcU0yVkaVBB8NiiiSmatMJx8j0f4gv33sZiC7IM/uHf3c83Hz/Oi6+eZWQwob+vhDGy8r6D9Rhnvh0sVt4ioBnnGOGVwJvvu9xe0jy4eNLdxWu2U7IsZ2Swj/fcsZO9u7YyXxfiWGnWMhYJaFXeQ/+O29hee4rx1g+oZqewvoOKxUuIc0rQ8RgzgOYpog61MZ1knHrfdcwP3UonKRNN5gRaoBXLuXn4+U+8m0OvnuYHL01w5PgMCgwPlAiCZVrwRvGZPZmcGXq03Dv9iqqy972Po95io/Y/L1VrD13piknhPK12B1XYsmmIfbu2sGfXZkYH+6k1Uzppyk0/1s+ubWXywtNpe1IbkQVQKRxDnaP0p8epFOeI3CLWdXBqCAdHMOUBOuEQndI2muUdZGFIUCiBS0liwRjh+Jmc145nVCsRo0NlFmptDr02yQ8OneSV16dotFL6yglJKcRexjys8dRd+FCjVXrQinL60Xu7BNz8vsdQbwiibMyX68edl/L56wedNKeTZhhjKCcR42ODXLtrC3t2bKZaTmi2OrTTHGOgk3qcV3ZtLbN3Z4XhwZAs96SZpyAks4IXCBQCDzhPYB3jmywmNhR0kxRbeKxmJJFgLcwseI6fKZicKQgDiELBeyWOAoYGKuSF4/Wj53j+0ARvHptmbqFJo5VhjTDQXyIKbPeOojcE5fYtPkkP4g0//O+f6fmA0VlEFO/tdCcL/sSI/yeNZofCOTaPDrJ1fAfDg30MD/axaaSfMAhptNrMzNd6V2B6cT82OA9HJ5pMTnfYubXMtvGEoYEQa5S8cORFt5vjsGTekJQM5bggzwsiUQILQQyFE+ZrnjMzBaenC/ICKkn3BNPtuAlZ7piaXsRawzv2jHFg32bOzdY5O11narrGm8dneOXwJHPzTUZHqhDoN6QZHYzq8VL9R1SVa/72X7xlJrAnd/rm5k1DcvN1u7lm+yaq5RKgZFlBJ8tx7uphSATyQul0HEli2TQSMTIY098XUilZrJG34rjAllElSZROqrQ6Sq3pmVt0zNUcWQ5JLAR22eMDIhDHAeUkIo4D8txx9OQMjz/9Jt//4Qk6LffjNrBPnn/n3Pc/3d0B128fWxKUZ/nR6sjgf7rtlv3/bKBSptZsMV9rXOQXl4vBqhBYoa8aUDjl1GSHiTMdSiVDaA3VcsC2bQlhIOS5MrsI1nraqdJOPVnWLXxEkVANeqX15ZvAAKRpQZoWqIIxwu4do+zZvYnbrxv5mqvPPxlF0UXvBQB3vP/WC5RXwiD4TVvIZ2bnFocwsubbuKpgjVAudWN/niudTsHAYEArzSla2quZCt6DtWBt9wyxJGONY0uvl1hrNClcSGJGf7UyNnzJcbx7Q+TYRa9SFG6uWnGfHxqVP8svc7dorVBVdu4osWkspN32hLanzAYfdS9EqRpw6Nn5X3npmfZrSeXitt8v/v0eAaVK/WJFPRDqn+fE91oTf9JtQCUiz5VqNWB4KCBNN7KycXmoQqUSMXlm4fGz507/1vZ9YC4pKuzpErDA2MXfW3C5sDDt/t7OvuYdQWj25bp2U+gqpAwOBBgjZNkK7h2tayxISoZmu70w8Xrwyb5oH1FiLpskBQBxbfFSIQi4Im/a4r7KcP8h4zRe6zUX75UoMpRKhmIll67WAVUljgPUe15/vXV/6vqnKpUId4U7Ct0dcOOmK0iDM2HyxtbG3Pu315rfy2y4phaX990cIVjPMXYFUO0mRyo5x17NPqrntj85UFY09ZfekOshAGgnyRWFFiHkDf9UmrfeK8HAE+KF1bbQVMHYt84RPxIoRFGIGDh0+PTH07nKIyOxUDjhal7WANhimY8acvXf7Ui+F+tPmVU2OH6kE++hVA4piqxx+I2zdy8sth6OkwAv3UvjV/rAigOQYjD4gKNpye3OCvdYpIJBVmQQIlAUinMba//dhMtQLkdMz3RenDg+sytN0+8nSbxih72qpTQIXqXIiuyehbD45QywK9gNXc/vyTLF2o1joFQKEWM4eWr29157Y/LmwjFXKl2p2nwF3VY7qBEhNMKs+N8uSrrPiHvBiFn2bFA4pdkssGZlu+ZqiKOAUhJSqzePvXRo+s4Tx2ufjxMhCu2qTW3NOZgxBrH+zdRntxY++zuqflLEYLl8vhAGwvxCQbvjiUJZvaJGiOOAOA5oNrOFwydmPnf4yNSeRj19Lkmitf07HutKQhWDIAjOF18rfLa1cOnHM9WDKoKIYMQs0WGNkOeeqakUY4QguDoJIoI1Zmm1jQiLi+kbx47NfvbwkbND52brX7aBJUmWv898NWxIu1HEdJVIs4fnqsHDceB+bLihH8sD8xEwtxoj2EAoGUuj7pk4lbJje4KIJ8+7fkFECIwhtBaC7vdpWtCopa/UGu2v12v5V7OmvFBomzCxlKMQow63Tnva0P8eF7q+wKs/jPNfatj0S974zf3t8nvqqd4eV90BCYMd83Nu3Ds/sHk8Vmshzx2qLNYLN13P2hPtefua8+0X0qT1XV+PJtJ2jjWWclAhCEJUlI06o/1/Q7jhKrJiCSAAAAAASUVORK5CYII=";
            }
        }
        /// <summary>
        /// Initialised to true, so a newly created Patient counts as a citizen unless set
        /// otherwise; rows read from the database take the stored value.
        /// </summary>
        public bool IranianCitizen { get; set; } = true;
        /// <summary>
        /// Nullable key paired with the Country navigation below by the name convention.
        /// </summary>
        public int? CountryId { get; set; }
        /// <summary>
        /// Non-virtual, so it stays null unless the query loads it or code assigns it.
        /// </summary>
        public Country? Country { get; set; }
    }
}
