/*
 * Body for a refer request, carrying a prescription id and reason text, with the center code in
 * the nested UserInformationDto.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverReferRequestDto
    {
        public UserInformationDto UserInformation { get; set; }
        public int eprsC_ID { get; set; }
        public string reason { get; set; }
        public class UserInformationDto
        {
            public string ParID { get; set; }
        }

    }

}
