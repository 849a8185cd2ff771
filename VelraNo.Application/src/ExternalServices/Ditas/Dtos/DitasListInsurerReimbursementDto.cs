/*
 * Serializes siamUID and dateSend as JSON strings. JsonIgnore keeps DitasServiceId out of the
 * body; it starts as null, and null! only silences the nullable warning.
 */
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Application.ExternalServices.Ditas.Dtos
{
    public class DitasListInsurerReimbursementDto : IDitasServiceIdentifier
    {
        [JsonIgnore]
        public string DitasServiceId { get; private set; } = null!;

        public string siamUID { get; set; }
        public string dateSend { get; set; }
    }
}
