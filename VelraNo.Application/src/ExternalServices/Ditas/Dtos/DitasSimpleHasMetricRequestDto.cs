/*
 * Ditas request whose service id is fixed to DitasServiceIdentifier.SimpleHasMetric and kept out
 * of Newtonsoft serialization.
 */
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Application.ExternalServices.Ditas.Dtos;

public class DitasSimpleHasMetricRequestDto : IDitasServiceIdentifier
{
    [JsonIgnore]
    public string DitasServiceId { get; private set; } = DitasServiceIdentifier.SimpleHasMetric;
}
