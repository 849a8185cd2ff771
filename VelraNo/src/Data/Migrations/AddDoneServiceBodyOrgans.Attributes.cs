using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20240706113922_AddDoneServiceBodyOrgans")]
public partial class AddDoneServiceBodyOrgans : Migration
{ }
