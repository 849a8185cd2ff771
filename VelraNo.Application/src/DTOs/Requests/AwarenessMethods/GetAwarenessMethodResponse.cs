/*
 * Response shape for one awareness method, giving its id, its title and its deletion flag.
 */
namespace VelraNo.Application.DTOs.Requests.AwarenessMethods
{
    public class GetAwarenessMethodResponse
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool IsDelete { get; set; }
    }
}
