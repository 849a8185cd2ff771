/*
 * Serializes a personInformation object holding nin, an optional birthDate string and an int
 * dateHasPostfix. DitasServiceId is fixed when the object is created, and JsonIgnore keeps it out
 * of the JSON.
 */
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Application.ExternalServices.Ditas.Dtos
{
    public class DitasIdentityInquiryRequestDto : IDitasServiceIdentifier
    {
        [JsonIgnore]
        public string DitasServiceId { get; private set; } = "IdentityInquiry";

        public PersonInformation personInformation { get; set; }
    }

    public class PersonInformation
    {
        public string nin { get; set; }
        public string? birthDate { get; set; }
        public int dateHasPostfix { get; set; }
    }
}
