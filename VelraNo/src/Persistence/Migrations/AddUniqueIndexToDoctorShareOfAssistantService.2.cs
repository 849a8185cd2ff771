using Microsoft.EntityFrameworkCore.Migrations;


#nullable disable

namespace VelraNo.Persistence.Migrations;

public partial class AddUniqueIndexToDoctorShareOfAssistantService : Migration
{
}
