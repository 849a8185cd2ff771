/*
 * LaboratoryRoot wraps status, family and reason around a LaboratoryData page. That page lists
 * LaboratoryInsertViewModel service records beside a separate total. Each record holds a
 * LaboratorySrvType and a ParTarefGrp, the same type NoteDetailEprsc uses. A record mostly shares
 * its field names with SrvIdI but differs in typing: here srvBimSw is a string and parTarefGrp a
 * ParTarefGrp object, while SrvIdI declares both as dynamic.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class LaboratorySrvType
{
    public string srvType { get; set; }
    public string srvTypeDes { get; set; }
    public string status { get; set; }
    public string statusstDate { get; set; }
    public string custType { get; set; }
}

public class ParTarefGrp
{
    public string parGrpCode { get; set; }
    public string parGrpDesc { get; set; }
    public string parGrpRem { get; set; }
    public string status { get; set; }    
    public string statusStDate { get; set; }
}

public class LaboratoryInsertViewModel
{
    public int srvId { get; set; }
    public LaboratorySrvType srvType { get; set; }
    public string srvCode { get; set; }
    public string srvName { get; set; }
    public string srvBimSw { get; set; }
    public dynamic srvSex { get; set; }
    public int srvPrice { get; set; }
    public string srvPriceDate { get; set; }
    public dynamic doseCode { get; set; }
    public dynamic fromCode { get; set; }
    public ParTarefGrp parTarefGrp { get; set; }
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

public class LaboratoryData
{
    public List<LaboratoryInsertViewModel> list { get; set; }
    public int total { get; set; }
}

public class LaboratoryRoot
{
    public int status { get; set; }
    public string family { get; set; }
    public string reason { get; set; }
    public LaboratoryData data { get; set; }
}
