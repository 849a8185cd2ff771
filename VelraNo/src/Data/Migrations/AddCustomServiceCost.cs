/*
 * An Entity Framework Core migration that adds a non-nullable boolean flag column,
 * UseCustomServiceCost, to the DoneServices table, and removes it when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240505082032_AddCustomServiceCost")]
    public partial class AddCustomServiceCost : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rows already in the table get false, because a non-nullable column needs a value for
            // every existing row.
            migrationBuilder.AddColumn<bool>(
                name: "UseCustomServiceCost",
                table: "DoneServices",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses every stored flag, and applying Up again resets all of
            // them to false.
            migrationBuilder.DropColumn(
                name: "UseCustomServiceCost",
                table: "DoneServices");
        }
    }
}
