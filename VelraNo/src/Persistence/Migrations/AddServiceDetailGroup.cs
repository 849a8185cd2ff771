/*
 * Adds integer DateId and GroupId columns to the ServiceDetails table and then drops both within
 * the same Up step, so the table's columns end as they were before; Down does nothing.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddServiceDetailGroup : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {

            // The column is non-nullable, so every existing row receives the default value 0.
            migrationBuilder.AddColumn<int>(
                name: "DateId",
                table: "ServiceDetails",
                type: "int",
                nullable: false,
                defaultValue: 0);
            migrationBuilder.AddColumn<int>(
                name: "GroupId",
                table: "ServiceDetails",
                type: "int",
                nullable: false,
                defaultValue: 0);
            // Both drops must follow the adds, because dropping a column that does not yet exist
            // would fail.
            migrationBuilder.DropColumn(
                name: "DateId",
                table: "ServiceDetails");

            migrationBuilder.DropColumn(
                name: "GroupId",
                table: "ServiceDetails");


        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
