/*
 * Entity Framework Core migration that adds a required boolean IsDifferential column to the
 * ServiceDetails table and drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250622111541_AddIsDifferential")]
    public partial class AddIsDifferential : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false fills it in for every existing
            // row.
            migrationBuilder.AddColumn<bool>(
                name: "IsDifferential",
                table: "ServiceDetails",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back loses every IsDifferential value stored since Up ran.
            migrationBuilder.DropColumn(
                name: "IsDifferential",
                table: "ServiceDetails");
        }
    }
}
