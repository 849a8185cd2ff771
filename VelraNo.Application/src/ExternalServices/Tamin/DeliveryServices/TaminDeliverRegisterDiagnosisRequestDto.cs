/*
 * Body for registering a diagnosis. REGISTER_ID is a string here, and UserInformation resolves to
 * the class declared below in this namespace.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
	public class TaminDeliverRegisterDiagnosisRequestDto
	{
		public UserInformation userInformation { get; set; }
		public string REGISTER_ID { get; set; }
		public bool ISNORMAL { get; set; }
		public string COMMENT { get; set; }
		public string ST_DOCID { get; set; }
		public string[] DIAGNOSISCODE { get; set; }
	}

    public class UserInformation
    {
		public string parID { get; set; }
    }
}
