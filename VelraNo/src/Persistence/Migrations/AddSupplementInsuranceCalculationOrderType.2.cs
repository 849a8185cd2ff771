using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20241229070905_AddSupplementInsuranceCalculationOrderType")]
public partial class AddSupplementInsuranceCalculationOrderType : Migration
{
   

}
