/*
 * The nested Root, Message and SnackMessage types describe a reply that holds only messages. Being
 * nested, they are distinct from the namespace-level Message and SnackMessage.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatAddPhysicianResponse
{
    public class Message
    {
        public List<SnackMessage> snackMessage { get; set; }
        public List<object> infoMessage { get; set; }
    }

    public class Root
    {
        public Message message { get; set; }
    }

    public class SnackMessage
    {
        public string text { get; set; }
        public string type { get; set; }
    }

}
