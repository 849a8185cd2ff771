/*
 * An envelope of status, family and reason wraps DataF, a page that holds ListF rows and a
 * separate total. That total is a stored value, not derived from the list's count. Each row gives
 * quantity, remainder and price as ints, while most of its other fields are dynamic.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class ListF
{
    public int noteDetailsEprscId { get; set; }
    public SrvIdF srvId { get; set; }
    public int srvQty { get; set; }
    public int srvRem { get; set; }
    public int srvPrice { get; set; }
    /// <summary>
    /// dynamic members are bound at run time. A misspelled member used on one of them still
    /// compiles and fails only when that line runs.
    /// </summary>
    public dynamic timesAday { get; set; }
    public dynamic dose { get; set; }
    public dynamic repeat { get; set; }
    public string isBrand { get; set; }
    public string dateDo { get; set; }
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

public class DataF
{
    public List<ListF> list { get; set; }
    public int total { get; set; }
}

public class FetchPrescriptionDetailViewModel
{
    public int status { get; set; }
    public string family { get; set; }
    public string reason { get; set; }
    public DataF data { get; set; }
}
