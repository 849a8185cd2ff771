/*
 * Request body consisting of one Token string and nothing else.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverCreatePrescWithWarningDto
    {
        public string Token { get; set; }
    }
}
