/*
 * Username and Password go into the JSON body. The two client credential fields carry
 * System.Text.Json's [JsonIgnore], so that serializer leaves them out both when writing and when
 * reading.
 */
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverAuthenticateDto
    {

        public string Username { set; get; }
        public string Password { set; get; }
        [JsonIgnore]
        public string SoftwareClientID { set; get; }

        [JsonIgnore]
        public string SoftwareClientSecret { set; get; }

    }

}
