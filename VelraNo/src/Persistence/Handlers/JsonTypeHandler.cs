/*
 * Dapper type handler that writes object values as JSON text using Newtonsoft.Json and parses
 * stored text back into deserialized objects.
 */
using System.Data;
using Dapper;
using Newtonsoft.Json;

namespace VelraNo.Persistence.Handlers;

public class JsonTypeHandler : SqlMapper.TypeHandler<object>
{
    public override void SetValue(IDbDataParameter parameter, object value)
    {
        parameter.Value = JsonConvert.SerializeObject(value);
    }

    public override object Parse(object value)
    {
        return JsonConvert.DeserializeObject<object>(value.ToString());
    }
}
