/*
 * Holds a party type code and its description, both plain strings.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverGetAcceptableParaTypeDto
    {
        public string ParTypeCode { get; set; }
        public string ParTypeDesc { get; set; }
    }
}
