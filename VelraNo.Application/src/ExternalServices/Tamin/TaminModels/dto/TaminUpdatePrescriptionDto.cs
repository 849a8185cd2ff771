/*
 * Line model for one prescription item with a few typed fields: ids, quantity, remaining quantity,
 * price, the isOk string and a SrvIdFetch service record. Many other fields are dynamic and accept
 * any value. SrvIdFetch and SrvTypeFetch repeat the field sets of SrvId and SrvType.
 */
namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class TaminUpdatePrescriptionDto
    {
        public int LaboratoryId { get; set; }
        /// <summary>
        /// Nullable, so a line without this id keeps null rather than 0.
        /// </summary>
        public int? noteDetailsEprscId { get; set; }
        public SrvIdFetch srvId { get; set; }
        public int srvQty { get; set; }
        /// <summary>
        /// Quantity and remaining quantity are independent ints; nothing here ties one to the
        /// other.
        /// </summary>
        public int srvRem { get; set; }
        public int srvPrice { get; set; }
        /// <summary>
        /// dynamic members use runtime binding: any member access or conversion on them compiles,
        /// and a wrong one throws at run time instead of failing the build.
        /// </summary>
        public dynamic timesAday { get; set; }
        public dynamic dose { get; set; }
        public dynamic repeat { get; set; }
        public dynamic isBrand { get; set; }
        public dynamic dateDo { get; set; }
        /// <summary>
        /// Unlike its neighbours this flag is a plain string, so it keeps static typing.
        /// </summary>
        public string isOk { get; set; }
        public dynamic drugInstruction { get; set; }
        public dynamic isPayable { get; set; }
        public dynamic organId { get; set; }
        public dynamic organDesc { get; set; }
        public dynamic illnessId { get; set; }
        public dynamic illnessDesc { get; set; }
        public dynamic planId { get; set; }
        public dynamic planDesc { get; set; }
        public dynamic organDet { get; set; }
        public dynamic organDetDesc { get; set; }
        public dynamic confirmStatusflag { get; set; }
        public dynamic drugAmntId { get; set; }
        public dynamic drugInstId { get; set; }
        public dynamic isDentalService { get; set; }
        public dynamic noteHeadEprscId { get; set; }



    }

    public class SrvIdFetch
    {
        public int srvId { get; set; }
        public SrvTypeFetch srvType { get; set; }
        public string srvCode { get; set; }
        public string srvName { get; set; }
        /// <summary>
        /// The object-typed fields take whatever the deserializer builds, so reading them needs a
        /// runtime type check or cast.
        /// </summary>
        public object srvBimSw { get; set; }
        public object srvSex { get; set; }
        public int srvPrice { get; set; }
        public string srvPriceDate { get; set; }
        public object doseCode { get; set; }
        public object formCode { get; set; }
        public object parTarefGrp { get; set; }
        public string status { get; set; }
        public string statusstDate { get; set; }
        public object bGType { get; set; }
        public object gSrvCode { get; set; }
        public object agreementFlag { get; set; }
        public string isDeleted { get; set; }
        public object visible { get; set; }
        public object dentalServiceType { get; set; }
        public string wsSrvCode { get; set; }
        public string srvCodeComplete { get; set; }
    }

    public class SrvTypeFetch
    {
        /// <summary>
        /// All five fields are strings, matching SrvType one for one.
        /// </summary>
        public string srvType { get; set; }
        public string srvTypeDes { get; set; }
        public string status { get; set; }
        public string statusstDate { get; set; }
        public string custType { get; set; }
    }
}
