/*
 * Reshapes the IntegrateApplications table for Entity Framework Core: Up drops the AppName and
 * Password columns, renames Username to Name and adds a nullable SecretKey column, while Down
 * reverses these steps.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250528170755_UpdateIntegratedApplications")]
    public partial class UpdateIntegratedApplications : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so Down can recreate AppName and
            // Password but not their former contents.
            migrationBuilder.DropColumn(
                name: "AppName",
                table: "IntegrateApplications");

            migrationBuilder.DropColumn(
                name: "Password",
                table: "IntegrateApplications");

            // Renaming, rather than dropping and re-adding, keeps each row's Username value under
            // the new Name column.
            migrationBuilder.RenameColumn(
                name: "Username",
                table: "IntegrateApplications",
                newName: "Name");

            // Being nullable, the column can be added to existing rows without a default; they
            // hold null until set.
            migrationBuilder.AddColumn<string>(
                name: "SecretKey",
                table: "IntegrateApplications",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "SecretKey",
                table: "IntegrateApplications");

            migrationBuilder.RenameColumn(
                name: "Name",
                table: "IntegrateApplications",
                newName: "Username");

            // A non-nullable column added to a populated table needs a default, so every existing
            // row gets an empty string.
            migrationBuilder.AddColumn<string>(
                name: "AppName",
                table: "IntegrateApplications",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "Password",
                table: "IntegrateApplications",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: false,
                defaultValue: "");
        }
    }
}
