/*
 * InputUpdateViewModel is a row whose srvId is a SrvIdI, which itself holds a SrvTypeI.
 * UpdateResponseViewModel is the reply envelope, and its data carries a status code and an error
 * message, both as strings. The row has the same field names as ListF, but srvId is a SrvIdI
 * instead of a SrvIdF, noteDetailsEprscId is nullable, and isBrand and dateDo are dynamic rather
 * than string.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class SrvTypeI
{
    public string srvType { get; set; }
    public string srvTypeDes { get; set; }
    public string status { get; set; }
    public string statusstDate { get; set; }
    public string custType { get; set; }
}

public class SrvIdI
{
    /// <summary>
    /// Here srvId is the int identifier, while the row's srvId property holds this whole object.
    /// </summary>
    public int srvId { get; set; }
    public SrvTypeI srvType { get; set; }
    public string srvCode { get; set; }
    public string srvName { get; set; }
    public dynamic srvBimSw { get; set; }
    public dynamic srvSex { get; set; }
    public int srvPrice { get; set; }
    public string srvPriceDate { get; set; }
    public dynamic doseCode { get; set; }
    public dynamic formCode { get; set; }
    public dynamic parTarefGrp { get; set; }
    public string status { get; set; }
    public string statusstDate { get; set; }
    public dynamic bGType { get; set; }
    public dynamic gSrvCode { get; set; }
    public dynamic agreementFlag { get; set; }
    public string isDeleted { get; set; }
    public dynamic visible { get; set; }
    public dynamic dentalServiceType { get; set; }
    public string wsSrvCode { get; set; }
    public string srvCodeComplete { get; set; }
}

public class InputUpdateViewModel
{
    /// <summary>
    /// Nullable, so an unset value stays null and can be told apart from an id of 0, which ListF's
    /// plain int cannot.
    /// </summary>
    public int? noteDetailsEprscId { get; set; }
    public SrvIdI srvId { get; set; }
    public int srvQty { get; set; }
    public int srvRem { get; set; }
    public int srvPrice { get; set; }
    public dynamic timesAday { get; set; }
    public dynamic dose { get; set; }
    public dynamic repeat { get; set; }
    public dynamic isBrand { get; set; }
    public dynamic dateDo { get; set; }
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

public class UpdateResponseData
{
    /// <summary>
    /// statusCode is text, so checks against numeric codes need parsing or string literals.
    /// </summary>
    public string statusCode { get; set; }
    public string errMessage { get; set; }
}

public class UpdateResponseViewModel
{
    public int status { get; set; }
    public string family { get; set; }
    public string reason { get; set; }
    public UpdateResponseData data { get; set; }
}
