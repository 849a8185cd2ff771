namespace VelraNo.Application.DTOs.Requests.Favorites;

public class AddTaminFavoriteParaclinicDto
{
    public int DoctorId { get; set; }
    public string Paraclinics { get; set; }
}
