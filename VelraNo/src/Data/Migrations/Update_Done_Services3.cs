/*
 * An EF Core migration bound to ApplicationDbContext that adds a required bigint column
 * SupplementInsuranceShareAmount to the DoneServices table in Up and removes it again in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240203075222_Update_Done_Services3")]
    public partial class Update_Done_Services3 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, rows already in the table receive the default 0.
            migrationBuilder.AddColumn<long>(
                name: "SupplementInsuranceShareAmount",
                table: "DoneServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes any amounts stored in it, so they are not restored if Up
            // runs again.
            migrationBuilder.DropColumn(
                name: "SupplementInsuranceShareAmount",
                table: "DoneServices");
        }
    }
}
