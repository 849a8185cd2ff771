/*
 * Models the JSON request body that carries one or more admission records as a tree of nested
 * classes, which Newtonsoft.Json serializes under their lowercase property names. The root holds a
 * list of Datum entries. Each Datum joins a message header (MsgID), the patient (Person), the
 * clinical Composition and a service time, and Composition branches into admission, insurance,
 * diagnosis and triage data. Most leaf classes repeat three shapes: a coded value of three
 * strings, an identifier of four strings, and a date or time split into int parts plus an
 * isoString slot. There is no logic here, so the caller builds the whole tree, and under
 * Newtonsoft's default settings any unset reference goes out as null and any unset value type as
 * its default.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Application.ExternalServices.Ditas.Dtos
{
    /// <summary>
    /// Implements IDitasServiceIdentifier only through DitasServiceId; everything else in the class
    /// is payload. All the other types are nested inside this class, so code outside it reaches
    /// them as DitasHisLiveAdmissionRequestDto.Datum and so on.
    /// </summary>
    public class DitasHisLiveAdmissionRequestDto : IDitasServiceIdentifier
    {
        /// <summary>
        /// JsonIgnore keeps the identifier out of the serialized body. The property is get-only
        /// with a fixed initializer, so every instance reports the same value and nothing can
        /// change it.
        /// </summary>
        [JsonIgnore]
        public string DitasServiceId { get; } = "CisOperationalMode";

        /// <summary>
        /// Root array of records. It starts as null, so the caller must assign a list; an empty
        /// list serializes as an empty array, not as null.
        /// </summary>
        public List<Datum> data { get; set; }

        /// <summary>
        /// Admission block of one record, holding the identifiers, date and time, coded type and
        /// reason, institute, doctors and ward.
        /// </summary>
        public class Admission
        {
            /// <summary>
            /// Members typed as object take whatever the caller assigns and are written as they
            /// are, with no shape check; unassigned ones stay null.
            /// </summary>
            public object arrivalMode { get; set; }
            public object otherParticipation { get; set; }
            public Emsid emsid { get; set; }
            /// <summary>
            /// Each entry pairs a coded Point with its own PointDate and PointTime, so one
            /// admission can carry several extra timestamps.
            /// </summary>
            public List<OtherDateTime> otherDateTime { get; set; }
            public AdmissionDate admissionDate { get; set; }
            public AdmissionTime admissionTime { get; set; }
            public AdmissionType admissionType { get; set; }
            public string medicalRecordNumber { get; set; }
            public Institute institute { get; set; }
            public ReasonForEncounter reasonForEncounter { get; set; }
            public AdmittingDoctor admittingDoctor { get; set; }
            public object referringDoctor { get; set; }
            public AttendingDoctor attendingDoctor { get; set; }
            public AdmissionWard admissionWard { get; set; }
            public object patientLocation { get; set; }
        }

        /// <summary>
        /// The date is split into int parts, so an unset date serializes as year, month and day all
        /// 0 rather than being left out. isoString is a separate object slot that the parts never
        /// fill, and no range check stops a month of 13.
        /// </summary>
        public class AdmissionDate
        {
            public int year { get; set; }
            public int month { get; set; }
            public int day { get; set; }
            public object isoString { get; set; }
        }

        /// <summary>
        /// The int parts have no range check, so an hour of 25 or a minute of 60 goes out
        /// unchanged. An unset time reads as 0, 0, 0, which cannot be told apart from midnight.
        /// </summary>
        public class AdmissionTime
        {
            public object isoString { get; set; }
            public int hour { get; set; }
            public int minute { get; set; }
            public int second { get; set; }
        }

        /// <summary>
        /// Coded-value shape: three strings named value, terminology_id and coded_string. Many
        /// classes below repeat these exact members, but each is its own type, so a value built for
        /// one cannot be assigned to another without copying the fields.
        /// </summary>
        public class AdmissionType
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class AdmissionWard
        {
            public object name { get; set; }
            /// <summary>
            /// Inside this class, Type means the nested Type class declared further down, not
            /// System.Type, so this member holds a coded value.
            /// </summary>
            public Type type { get; set; }
            public string room { get; set; }
            public string bed { get; set; }
        }

        /// <summary>
        /// Has the same members as AttendingDoctor, but the two are separate classes, so code that
        /// fills both must build each one on its own.
        /// </summary>
        public class AdmittingDoctor
        {
            public List<object> credentials { get; set; }
            public Specialty specialty { get; set; }
            public Identifier identifier { get; set; }
            public object role { get; set; }
            public object contactPoint { get; set; }
            public string firstName { get; set; }
            public string lastName { get; set; }
            public object fullName { get; set; }
        }

        /// <summary>
        /// One scored assessment. totalValue is a string, so the score travels as text with no
        /// numeric check, and the date and time use the shared ObservationDate and ObservationTime
        /// types.
        /// </summary>
        public class Assessment
        {
            public object scoreDetails { get; set; }
            public AssessmentType assessmentType { get; set; }
            public ScaleSystem scaleSystem { get; set; }
            public string totalValue { get; set; }
            public object comment { get; set; }
            public ObservationDate observationDate { get; set; }
            public ObservationTime observationTime { get; set; }
        }

        public class AssessmentType
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class AttendingDoctor
        {
            public List<object> credentials { get; set; }
            public Specialty specialty { get; set; }
            public Identifier identifier { get; set; }
            public object role { get; set; }
            public object contactPoint { get; set; }
            public string firstName { get; set; }
            public string lastName { get; set; }
            public object fullName { get; set; }
        }

        /// <summary>
        /// Same int split as AdmissionDate, so an unset birth date is written as zeros, not null.
        /// </summary>
        public class BirthDate
        {
            public int year { get; set; }
            public int month { get; set; }
            public int day { get; set; }
            public object isoString { get; set; }
        }

        /// <summary>
        /// Each of the systolic and diastolic readings has its own magnitude and unit, while
        /// position, date and time cover the pair.
        /// </summary>
        public class BloodPressure
        {
            public SystolicBP systolicBP { get; set; }
            public DiastolicBP diastolicBP { get; set; }
            public Position position { get; set; }
            public ObservationDate observationDate { get; set; }
            public ObservationTime observationTime { get; set; }
        }

        /// <summary>
        /// Both members are object, so any structure assigned here is serialized unchanged.
        /// </summary>
        public class BodySite
        {
            public object text { get; set; }
            public object coding { get; set; }
        }

        /// <summary>
        /// nillSignificant is a non-nullable bool, so it is always written and is false unless the
        /// caller sets it. finding is the only other typed member; the onset, severity, location
        /// and resolution slots are untyped.
        /// </summary>
        public class ClinicalFinding
        {
            public object ageOfOnset { get; set; }
            public bool nillSignificant { get; set; }
            public object onsetDuration2Present { get; set; }
            public Finding finding { get; set; }
            public object description { get; set; }
            public object dateofOnset { get; set; }
            public object timeofOnset { get; set; }
            public object severity { get; set; }
            public object anatomicalLocation { get; set; }
            public object resolutionDate { get; set; }
            public object resolutionTime { get; set; }
        }

        /// <summary>
        /// Same person fields as the doctor classes, without specialty and role.
        /// </summary>
        public class Committer
        {
            public List<object> credentials { get; set; }
            public Identifier identifier { get; set; }
            public object contactPoint { get; set; }
            public string firstName { get; set; }
            public string lastName { get; set; }
            public object fullName { get; set; }
        }

        /// <summary>
        /// Groups the clinical parts of one record. insurance and diagnosis are lists, so one
        /// record can carry several of each, while admission and triageEncounter are single
        /// objects.
        /// </summary>
        public class Composition
        {
            public Admission admission { get; set; }
            public List<Insurance> insurance { get; set; }
            public List<Diagnosis> diagnosis { get; set; }
            public TriageEncounter triageEncounter { get; set; }
        }

        public class Datum
        {
            public MsgID msgID { get; set; }
            public Composition composition { get; set; }
            public Person person { get; set; }
            /// <summary>
            /// DateTime is a value type, so an unset serviceDateTime goes out as DateTime.MinValue,
            /// not null; Newtonsoft writes it in ISO 8601 form by default.
            /// </summary>
            public DateTime serviceDateTime { get; set; }
        }

        public class Diagnosis
        {
            /// <summary>
            /// This member has the enclosing type, so one class describes both the outer entry and
            /// the nested diagnosis, and each level carries the coded fields plus status and
            /// severity. The nesting ends where an inner diagnosis is null. Assigning an instance
            /// to its own diagnosis makes the graph cyclic, and Newtonsoft's default reference-loop
            /// handling throws on that.
            /// </summary>
            public Diagnosis diagnosis { get; set; }
            public object comment { get; set; }
            public Status status { get; set; }
            public object diagnosisDate { get; set; }
            public object diagnosisTime { get; set; }
            /// <summary>
            /// Severity pairs a Symbol with an int value that is 0 when unset.
            /// </summary>
            public Severity severity { get; set; }
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// Quantity shape shared with SystolicBP, PulseRate, RespiratoryRate, Temperature and SpO2:
        /// an int magnitude, a free unit string and an untyped status. Because magnitude is an int,
        /// a fractional reading such as a temperature of 37.5 cannot be stored here without being
        /// cut to a whole number first.
        /// </summary>
        public class DiastolicBP
        {
            public int magnitude { get; set; }
            public object magnitudeStatus { get; set; }
            public string unit { get; set; }
        }

        public class Disposition
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// Date and time parts share one class here, as in TriageTime, and each part is 0 when
        /// unset.
        /// </summary>
        public class DispositionTime
        {
            public int year { get; set; }
            public int month { get; set; }
            public int day { get; set; }
            public int hour { get; set; }
            public int minute { get; set; }
            public int second { get; set; }
            public object isoString { get; set; }
        }

        /// <summary>
        /// Identifier shape shared with HealthCareFacilityID, Id, Identifier, Shebad, SystemID and
        /// UniversityID: four strings named issuer, assigner, id and type. The classes are
        /// separate, so none can be assigned to another.
        /// </summary>
        public class Emsid
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        public class Finding
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class Gender
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class HealthCareFacilityID
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// In this class only Institute.id uses this type; the doctor classes and Committer use
        /// Identifier, which has the same members.
        /// </summary>
        public class Id
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        public class Identifier
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// Only name and id are typed; type, location and portablePosition are untyped slots.
        /// </summary>
        public class Institute
        {
            public string name { get; set; }
            public Id id { get; set; }
            public object type { get; set; }
            public object location { get; set; }
            public object portablePosition { get; set; }
        }

        /// <summary>
        /// insuredNumber is the only plain string. insurer and insuranceBox are coded values,
        /// shebad is an identifier, and the cost, booklet and expiry members are untyped.
        /// </summary>
        public class Insurance
        {
            public object insuranceContribution { get; set; }
            public object insuranceOtherCosts { get; set; }
            public Insurer insurer { get; set; }
            public InsuranceBox insuranceBox { get; set; }
            public object insuranceBookletSerialNumber { get; set; }
            public object insuranceExpirationDate { get; set; }
            public string insuredNumber { get; set; }
            public Shebad shebad { get; set; }
        }

        public class InsuranceBox
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class Insurer
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// Header of one record, holding the system, facility and university identifiers, the
        /// committer and a localId string. The lifecycle, query, signature and UID slots are
        /// untyped.
        /// </summary>
        public class MsgID
        {
            public object versionLifecycleState { get; set; }
            public object iS_Queriable { get; set; }
            public object compositionSignature { get; set; }
            public SystemID systemID { get; set; }
            public HealthCareFacilityID healthCareFacilityID { get; set; }
            public UniversityID universityID { get; set; }
            public object patientUID { get; set; }
            public object compositionUID { get; set; }
            public Committer committer { get; set; }
            public string localId { get; set; }
            /// <summary>
            /// deactivate is a non-nullable bool, so every record sends it and it is false unless
            /// the caller sets it.
            /// </summary>
            public bool deactivate { get; set; }
        }

        public class Nationality
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class ObservationDate
        {
            public int year { get; set; }
            public int month { get; set; }
            public int day { get; set; }
            public object isoString { get; set; }
        }

        /// <summary>
        /// Unlike AdmissionTime, only hour is an int here. minute and second are object, so they
        /// can be null or hold any value, while hour is always written and is 0 when unset.
        /// </summary>
        public class ObservationTime
        {
            public object isoString { get; set; }
            public int hour { get; set; }
            public object minute { get; set; }
            public object second { get; set; }
        }

        public class OtherDateTime
        {
            public Point point { get; set; }
            public PointDate pointDate { get; set; }
            public PointTime pointTime { get; set; }
        }

        public class PatientStatus
        {
            public object text { get; set; }
            public object coding { get; set; }
        }

        /// <summary>
        /// Only firstName, lastName, nationalCode, homeTel and mobileNumber are strings, and
        /// nationality, birthDate and gender have their own types. Every other member is object and
        /// is written exactly as assigned.
        /// </summary>
        public class Person
        {
            public object otherContacts { get; set; }
            public object otherIdentifier { get; set; }
            public object birthPlaceArea { get; set; }
            public object religion { get; set; }
            public object maritalStatus { get; set; }
            public Nationality nationality { get; set; }
            public BirthDate birthDate { get; set; }
            public object birthTime { get; set; }
            public object birthdateAccuracy { get; set; }
            public object father_FirstName { get; set; }
            public object father_LastName { get; set; }
            public object mother_FirstName { get; set; }
            public object mother_LastName { get; set; }
            public object fullName { get; set; }
            public object postalCode { get; set; }
            public Gender gender { get; set; }
            public object job { get; set; }
            public object jobDescribtion { get; set; }
            public object fullAddress { get; set; }
            public object livingPlaceArea { get; set; }
            public object idCardNumber { get; set; }
            public object idIssueArea { get; set; }
            public string homeTel { get; set; }
            public string mobileNumber { get; set; }
            public object educationLevel { get; set; }
            public string firstName { get; set; }
            public string lastName { get; set; }
            public string nationalCode { get; set; }
            public object phoneNumber { get; set; }
        }

        public class Point
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class PointDate
        {
            public int year { get; set; }
            public int month { get; set; }
            public int day { get; set; }
            public object isoString { get; set; }
        }

        /// <summary>
        /// hour and minute are ints and are always written, while second is object and can be null.
        /// </summary>
        public class PointTime
        {
            public object isoString { get; set; }
            public int hour { get; set; }
            public int minute { get; set; }
            public object second { get; set; }
        }

        public class Position
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// Unlike the doctor classes, identifier and the three name fields are object here, and
        /// role is a coded Role rather than an untyped slot.
        /// </summary>
        public class Provider
        {
            public List<object> credentials { get; set; }
            public Specialty specialty { get; set; }
            public object identifier { get; set; }
            public Role role { get; set; }
            public object contactPoint { get; set; }
            public object firstName { get; set; }
            public object lastName { get; set; }
            public object fullName { get; set; }
        }

        public class PulseOximetry
        {
            public SpO2 spO2 { get; set; }
            public BodySite bodySite { get; set; }
            public PatientStatus patientStatus { get; set; }
            public ObservationDate observationDate { get; set; }
            public ObservationTime observationTime { get; set; }
        }

        public class PulseRate
        {
            public int magnitude { get; set; }
            public object magnitudeStatus { get; set; }
            public string unit { get; set; }
        }

        public class ReasonForEncounter
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class RespiratoryRate
        {
            public int magnitude { get; set; }
            public object magnitudeStatus { get; set; }
            public string unit { get; set; }
        }

        public class Role
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class ScaleSystem
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// value is an int, so an unset severity is written as 0 next to its Symbol.
        /// </summary>
        public class Severity
        {
            public Symbol symbol { get; set; }
            public int value { get; set; }
        }

        public class Shebad
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        public class Specialty
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class SpO2
        {
            public int magnitude { get; set; }
            public object magnitudeStatus { get; set; }
            public string unit { get; set; }
        }

        public class Status
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// Only terminology_id is a string; value and coded_string are object, which sets this
        /// class apart from the other coded-value classes.
        /// </summary>
        public class Symbol
        {
            public object value { get; set; }
            public string terminology_id { get; set; }
            public object coded_string { get; set; }
        }

        public class SystemID
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        public class SystolicBP
        {
            public int magnitude { get; set; }
            public object magnitudeStatus { get; set; }
            public string unit { get; set; }
        }

        public class Temperature
        {
            public int magnitude { get; set; }
            public object magnitudeStatus { get; set; }
            public string unit { get; set; }
        }

        public class TemperatureLocation
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        /// <summary>
        /// Triage data of one record. clinicalFinding and assessment are lists, the vital signs are
        /// split across VitalSign, BloodPressure and PulseOximetry, and the complaint, history,
        /// questionnaire and bs members are untyped.
        /// </summary>
        public class TriageEncounter
        {
            public List<ClinicalFinding> clinicalFinding { get; set; }
            public object chiefComplaint { get; set; }
            public object pmh { get; set; }
            public object questionnaire { get; set; }
            public TriageSummary triageSummary { get; set; }
            public object drugHistory { get; set; }
            public object adverseReaction { get; set; }
            public VitalSign vitalSign { get; set; }
            public BloodPressure bloodPressure { get; set; }
            public PulseOximetry pulseOximetry { get; set; }
            public object bs { get; set; }
            public List<Assessment> assessment { get; set; }
        }

        /// <summary>
        /// triageLevel and triageID are plain strings, so any text is accepted without a check. The
        /// times use the split int classes, and precautionType and comment are untyped.
        /// </summary>
        public class TriageSummary
        {
            public TriageSystem triageSystem { get; set; }
            public string triageLevel { get; set; }
            public TriageTime triageTime { get; set; }
            public Provider provider { get; set; }
            public Disposition disposition { get; set; }
            public DispositionTime dispositionTime { get; set; }
            public object precautionType { get; set; }
            public string triageID { get; set; }
            public object comment { get; set; }
        }

        public class TriageSystem
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class TriageTime
        {
            public int year { get; set; }
            public int month { get; set; }
            public int day { get; set; }
            public int hour { get; set; }
            public int minute { get; set; }
            public int second { get; set; }
            public object isoString { get; set; }
        }

        /// <summary>
        /// Declaring a nested class named Type hides System.Type for all code inside
        /// DitasHisLiveAdmissionRequestDto, so a reference to the framework type there needs the
        /// System prefix.
        /// </summary>
        public class Type
        {
            public string value { get; set; }
            public string terminology_id { get; set; }
            public string coded_string { get; set; }
        }

        public class UniversityID
        {
            public string issuer { get; set; }
            public string assigner { get; set; }
            public string id { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// Pulse, respiration and temperature readings share one observation date and time.
        /// temperatureLocation is a coded value kept apart from the Temperature quantity.
        /// </summary>
        public class VitalSign
        {
            public PulseRate pulseRate { get; set; }
            public RespiratoryRate respiratoryRate { get; set; }
            public Temperature temperature { get; set; }
            public TemperatureLocation temperatureLocation { get; set; }
            public ObservationDate observationDate { get; set; }
            public ObservationTime observationTime { get; set; }
        }
    }

}
