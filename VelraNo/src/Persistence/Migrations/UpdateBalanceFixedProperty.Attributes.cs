using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations;

[DbContext(typeof(DataContext.ApplicationDbContext))]
[Migration("20250720092000_UpdateBalanceFixedProperty")]
public partial class UpdateBalanceFixedProperty : Migration
{
}
