/*
 * Entity Framework Core migration that adds a nullable DoctorVitalSign text column to
 * DoctorSettings on Up and drops it again on Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260531072204_add-DoctorVitalSignSetting")]
    public partial class addDoctorVitalSignSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no default value; nvarchar(max) sets no length
            // limit.
            migrationBuilder.AddColumn<string>(
                name: "DoctorVitalSign",
                table: "DoctorSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "DoctorVitalSign",
                table: "DoctorSettings");
        }
    }
}
