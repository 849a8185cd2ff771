/*
 * Request shape holding patient, doctor and date fields as strings, a PrescType, and a list of
 * NoteDetailEprsc items. Each item wraps its frequency and instruction ids in TimesAday and
 * DrugInstruction, so each serializes as a nested object holding one int. Each item also carries a
 * ParTarefGrp.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class TimesAday
{
    public int drugAmntId { get; set; }
}

public class DrugInstruction
{
    public int drugInstId { get; set; }
}

public class NoteDetailEprsc
{
    public SrvId srvId { get; set; }
    public int srvQty { get; set; }
    public string srvCode { get; set; }
    public TimesAday timesAday { get; set; }
    public dynamic repeat { get; set; }
    public DrugInstruction drugInstruction { get; set; }
    public ParTarefGrp ParTarefGrp { get; set; }
}

public class IssuingDrugListPrecription
{
    public string patient { get; set; }
    public string mobile { get; set; }
    public PrescType prescType { get; set; }
    public string prescDate { get; set; }
    public string expireDate { get; set; }
    public string docId { get; set; }
    public string docMobileNo { get; set; }
    public string docNationalCode { get; set; }
    public string comments { get; set; }
    public List<NoteDetailEprsc> noteDetailEprscs { get; set; }
}
