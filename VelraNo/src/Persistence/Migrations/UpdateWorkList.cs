/*
 * Adds three nullable columns to the WorkList table, one int and two datetime2, when applied; Down
 * drops the same three, exactly reversing Up.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class UpdateWorkList : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in WorkList get NULL here and no default value is needed.
            migrationBuilder.AddColumn<int>(
                name: "Pos4CardReaderWorkID",
                table: "WorkList",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "timeArrivedDate",
                table: "WorkList",
                type: "datetime2",
                nullable: true);

            // datetime2 covers the same date range as .NET DateTime.
            migrationBuilder.AddColumn<DateTime>(
                name: "timeFinished",
                table: "WorkList",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any values stored in them; running Up again restores
            // the columns empty.
            migrationBuilder.DropColumn(
                name: "Pos4CardReaderWorkID",
                table: "WorkList");

            migrationBuilder.DropColumn(
                name: "timeArrivedDate",
                table: "WorkList");

            migrationBuilder.DropColumn(
                name: "timeFinished",
                table: "WorkList");
        }
    }
}
