using VelraNo.Application.ExternalServices.Tamin.DarmanApiModels;

namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SaleOverviewByWareHouseResponse
{
    public string List { get; set; }
    public List<Detail> Details { get; set; }

    public class Detail
    {
        public int WareHouseId { get; set; }
        public string WareHouseName { get; set; }
        public long InputFirstUnitPrice { get; set; }
        public long InputSecondUnitPrice { get; set; }
        public int InputFirstUnitCount { get; set; }
        public int InputSecondUnitCount { get; set; }
        public long OutputFirstUnitPrice { get; set; }
        public long OutputSecondUnitPrice { get; set; }
        public int OutputFirstUnitCount { get; set; }
        public int OutputSecondUnitCount { get; set; }
        public long InputAmount { get; set; }
        public long OutputAmount { get; set; }
    }
}
