/*
 * Holds two strings, client_id and secret, and nothing else.
 */
namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class TaminLoginDto
    {
        public string client_id { get; set; }
        public string secret { get; set; }
    }
}
