using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20250616074830_AddServiceDetailLabNormValues")]
public partial class AddServiceDetailLabNormValues : Migration
{
}
