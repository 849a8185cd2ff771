/*
 * Body that saves a prescription under a samad code within the citizen and contracting-party
 * sessions, listing subscriptions by check code together with a reference feedback text.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatSavePrescriptionDto
{
    public string citizenSessionId { get; set; }
    public string cpartySessionId { get; set; }
    public string samadCode { get; set; }
    public List<Subscription> subscriptions { get; set; }
    public string referenceFeedback { get; set; }

    public class Subscription
    {
        public string checkCode { get; set; }
    }
}
