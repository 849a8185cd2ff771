namespace VelraNo.Application.DTOs.Requests.Integration
{
    /// <summary>
    /// Error body with one Response text; AutomationErrorResponse2 carries an array.
    /// </summary>
    public class AutomationErrorResponse
    {
        public string? Response { get; set; }
        public string[]? Errors { get; set; }
    }

    public class AutomationErrorResponse2
    {
        public string[]? Response { get; set; }
        public string[]? Errors { get; set; }
    }
}
