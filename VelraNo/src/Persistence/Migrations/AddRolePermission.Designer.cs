using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20250114130348_AddRolePermission")]
public partial class AddRolePermission :Migration
{
}
