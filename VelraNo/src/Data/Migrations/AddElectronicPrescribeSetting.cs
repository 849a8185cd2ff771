using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
  [DbContext(typeof(ApplicationDbContext))]
  [Migration("20241010102856_AddElectronicPrescribeSetting")]
  public partial class AddElectronicPrescribeSetting : Migration
  {
  }
}
