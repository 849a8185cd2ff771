/*
 * Request by document id; UserInformation starts as an empty instance, so parID can be set
 * directly.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
	public class TaminDeliverRequestParPrescAsnadByIDRequestDto
	{
		public string RequestAsnadID { get; set; }
		public UserInformation UserInformation { get; set; } = new UserInformation();
	}
}
