/*
 * Entity Framework Core schema migration that adds a required boolean ChangeablePrice column to
 * the CenterServiceDetails table in Up and removes it again in Down.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240506105238_Add_Changeable_Price")]
    public partial class Add_Changeable_Price : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Since the column is not nullable, rows that already exist need a value, so each one
            // gets false.
            migrationBuilder.AddColumn<bool>(
                name: "ChangeablePrice",
                table: "CenterServiceDetails",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back throws away every value stored in this column.
            migrationBuilder.DropColumn(
                name: "ChangeablePrice",
                table: "CenterServiceDetails");
        }
    }
}
