namespace VelraNo.Application.DTOs.Requests.ReceptionResult;

public class ReceptionResultForLabDto
{
    public string Groups { get; set; }

    public class TestTrendData
    {
        public DateTime Date { get; set; }
        public decimal? NumericResult { get; set; }
        public string? ResultText { get; set; }
    }
}
