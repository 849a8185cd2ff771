/*
 * One service entry with tariff and party type codes, a name and a group code. It also carries
 * government, free and tech prices as ints, ISMASTER and SPIRAL flags, and MINAGE and MAXAGE ints.
 */
namespace VelraNo.Application.ExternalServices.Tamin.DeliveryServices
{
    public class TaminDeliverGetAcceptableServicesDto
    {
        public string TAREFCODE { get; set; }
        public string PARTYPECODE { get; set; }
        public int GOVERNMENTPRICE { get; set; }
        public int FREEPRICE { get; set; }
        public string SERVICENAME { get; set; }
        public int TECHPRICE { get; set; }
        public bool ISMASTER { get; set; }
        public bool SPIRAL { get; set; }
        public int MINAGE { get; set; }
        public int MAXAGE { get; set; }
        public string GRPCODE { get; set; }
    }
}
