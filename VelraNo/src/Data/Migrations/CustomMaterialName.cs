namespace VelraNo.Data.Migrations;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240713123255_CustomMaterialName")]
public partial class CustomMaterialName : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }
}
