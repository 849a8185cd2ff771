namespace VelraNo.Data.Migrations;

using Microsoft.EntityFrameworkCore.Migrations;

using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20240811110248_AddOrderToInsuranceContract")]
public partial class AddOrderToInsuranceContract : Migration
{
}
