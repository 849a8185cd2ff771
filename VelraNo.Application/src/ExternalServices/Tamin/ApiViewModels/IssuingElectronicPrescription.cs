/*
 * Request whose items carry only a SrvIdForSending and a quantity. That service object holds an
 * id, a type, a code and a ParTarefGrpForSending reduced to parGrpCode. Beside the usual patient,
 * doctor and date fields, it adds creatorType and siamId. It also declares PrescType, which the
 * other issuing requests use as well.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class IssuingElectronicPrescription
{
    public string patient { get; set; }
    public string mobile { get; set; }
    public PrescType prescType { get; set; }
    public string prescDate { get; set; }
    public string docId { get; set; }
    public string docMobileNo { get; set; }
    public string docNationalCode { get; set; }
    public string comments { get; set; }
    public string expireDate { get; set; }
    public string creatorType { get; set; }
    public string siamId { get; set; }
    public List<NoteDetailEprscForSending> noteDetailEprscs { get; set; }
}

public class NoteDetailEprscForSending
{
    public SrvIdForSending srvId { get; set; }
    public int srvQty { get; set; }
}

public class PrescType
{
    public int prescTypeId { get; set; }
}

public class ParTarefGrpForSending
{
    public string parGrpCode { get; set; }
}

public class SrvIdForSending
{
    public int srvId { get; set; }
    public SrvType srvType { get; set; }
    public string srvCode { get; set; }
    public ParTarefGrpForSending ParTarefGrp { get; set; }
}
