/*
 * Request body for looking up an appointment by tracking ID. It nests everything under Data: a
 * MsgId naming the sending system, the healthcare facility and the committing user, and a
 * Composition carrying the TrackingQID. Implementing IDitasServiceIdentifier lets callers read
 * DitasServiceId, while JsonIgnore keeps that value out of the serialized body.
 */
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Application.ExternalServices.Ditas.Dtos;
public class DitasGetAppointmentByTQIDRequest : IDitasServiceIdentifier
{
    public BaseData Data { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips this property, so it never appears in the JSON. Its private setter
    /// means only this class can assign it.
    /// </summary>
    [JsonIgnore]
    public string DitasServiceId { get; private set; }

    public class BaseData
    {
        public Msgid MsgId { get; set; }
        public Composition Composition { get; set; }
    }

    public class Msgid
    {
        public Systemid SystemID { get; set; }
        public Healthcarefacilityid HealthCareFacilityID { get; set; }
        public Committer Committer { get; set; }
    }

    public class Systemid
    {
        public string ID { get; set; }
        public string Issuer { get; set; }
        public string Assigner { get; set; }
        public string Type { get; set; }
    }

    public class Healthcarefacilityid
    {
        public string ID { get; set; }
        public string Issuer { get; set; }
        public string Assigner { get; set; }
        public string Type { get; set; }
    }

    public class Committer
    {
        /// <summary>
        /// The object-typed members are serialized as whatever value is assigned, so no fixed shape
        /// is enforced here.
        /// </summary>
        public object[] credentials { get; set; }
        public Identifier identifier { get; set; }
        public object contactPoint { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public object fullName { get; set; }
    }

    public class Identifier
    {
        public string issuer { get; set; }
        public string assigner { get; set; }
        public string id { get; set; }
        public string type { get; set; }
    }

    public class Composition
    {
        public string TrackingQID { get; set; }
    }
}
