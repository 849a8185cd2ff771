namespace VelraNo.Application.DTOs.Requests.Favorites;

public class AddSalamatFavoriteParaclinicDto
{
    public int DoctorId { get; set; }
    public string Paraclinics { get; set; }
}
