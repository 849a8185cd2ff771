/*
 * Adds a required DeductPercentage decimal column to Common.FixedDoctorSalaries and seeds four
 * rows into Common.PaginExcels, each pairing a table name with a PageSize of 100. Down undoes both
 * changes, deleting the seeded rows before dropping the column.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddFixedDoctorSalaryDeduction : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get the default of 0, so the NOT NULL rule does not fail on them.
            // decimal(18,2) keeps two digits after the point, so 12.5 is stored as 12.50.
            migrationBuilder.AddColumn<decimal>(
                name: "DeductPercentage",
                schema: "Common",
                table: "FixedDoctorSalaries",
                type: "decimal(18,2)",
                precision: 18,
                scale: 2,
                nullable: false,
                defaultValue: 0m);

            // Down finds each seeded row again only by its TableName text, so the strings here and
            // in Down must stay identical.
            migrationBuilder.InsertData(
                schema: "Common",
                table: "PaginExcels",
                columns: new[] { "TableName", "PageSize" },
                values: new object[] { "FixedDoctorSalaries", 100 });

            migrationBuilder.InsertData(
                schema: "Common",
                table: "PaginExcels",
                columns: new[] { "TableName", "PageSize" },
                values: new object[] { "restExpenseAllocations", 100 });

            migrationBuilder.InsertData(
                schema: "Common",
                table: "PaginExcels",
                columns: new[] { "TableName", "PageSize" },
                values: new object[] { "RestExpenses", 100 });

            migrationBuilder.InsertData(
                schema: "Common",
                table: "PaginExcels",
                columns: new[] { "TableName", "PageSize" },
                values: new object[] { "Property", 100 });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DeleteData matches on TableName alone, so any other PaginExcels row with the same
            // TableName is removed too.
            migrationBuilder.DeleteData(
      schema: "Common",
      table: "PaginExcels",
      keyColumn: "TableName",
      keyValue: "FixedDoctorSalaries");

            migrationBuilder.DeleteData(
                schema: "Common",
                table: "PaginExcels",
                keyColumn: "TableName",
                keyValue: "restExpenseAllocations");

            migrationBuilder.DeleteData(
                schema: "Common",
                table: "PaginExcels",
                keyColumn: "TableName",
                keyValue: "RestExpenses");

            migrationBuilder.DeleteData(
                schema: "Common",
                table: "PaginExcels",
                keyColumn: "TableName",
                keyValue: "Property");

            // Dropping the column discards every stored DeductPercentage value, and rerunning Up
            // sets it back to 0 in each row.
            migrationBuilder.DropColumn(
                name: "DeductPercentage",
                schema: "Common",
                table: "FixedDoctorSalaries");
        }

    }
}
