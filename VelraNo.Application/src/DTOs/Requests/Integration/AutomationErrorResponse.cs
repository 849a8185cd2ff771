namespace VelraNo.Application.DTOs.Requests.Integration
{
    /// <summary>
    /// Error body with one Response text; AutomationErrorListResponse carries an array.
    /// </summary>
    public class AutomationErrorResponse
    {
        public string? Response { get; set; }
        public string[]? Errors { get; set; }
    }

    public class AutomationErrorListResponse
    {
        public string[]? Response { get; set; }
        public string[]? Errors { get; set; }
    }
}
