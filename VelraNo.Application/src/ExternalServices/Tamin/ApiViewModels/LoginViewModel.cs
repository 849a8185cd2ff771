/*
 * Holds a client id and a secret together as two strings.
 */
namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels;

public class LoginViewModel
{
    public string client_id { get; set; }
    public string secret { get; set; }
}
