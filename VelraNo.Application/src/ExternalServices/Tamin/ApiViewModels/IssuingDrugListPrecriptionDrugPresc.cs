/*
 * Separate copies of the drug request, using types with a DrugPresc suffix. The item type here
 * drops srvCode and ParTarefGrp. TimesAdayDrugPresc and TimesAday are distinct types and cannot be
 * assigned to one another, so moving data between the two shapes means copying fields.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class TimesAdayDrugPresc
{
    public int drugAmntId { get; set; }
}

public class DrugInstructionDrugPresc
{
    public int drugInstId { get; set; }
}

public class NoteDetailEprscDrugPresc
{
    public SrvId srvId { get; set; }
    public int srvQty { get; set; }
    public TimesAdayDrugPresc timesAday { get; set; }
    public dynamic repeat { get; set; }
    public DrugInstructionDrugPresc drugInstruction { get; set; }
}

public class IssuingDrugListPrecriptionDrugPresc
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
    public List<NoteDetailEprscDrugPresc> noteDetailEprscs { get; set; }
}
