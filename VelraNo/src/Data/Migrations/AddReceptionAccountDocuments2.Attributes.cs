using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
[Migration("20240620104422_AddReceptionAccountDocuments2")]
public partial class AddReceptionAccountDocuments2 : Migration
{

}
