/*
 * Adds a table that stores one fixed deduction amount for each calendar month, tied to a row in
 * DoctorSalarySettings, and removes it again on rollback. Up creates the table with an identity
 * key, twelve month columns and a cascading foreign key. Down drops the same table.
 */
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
            // Every month column is a non-null decimal(18,2) with a default of 0, so a row
            // inserted without a value for some month stores 0.00 for it instead of null.
            migrationBuilder.CreateTable(
                name: "DoctorSalaryFixedDeductionPerMonth",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DoctorSalarySettingId = table.Column<int>(type: "int", nullable: false),
                    January = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    February = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    March = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    April = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    May = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    June = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    July = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    August = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    September = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    October = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    November = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m),
                    December = table.Column<decimal>(type: "decimal(18,2)", nullable: false, defaultValue: 0m)
                },
                constraints: table =>
                {
                    // The key is an identity column seeded at 1 that steps by 1, so the database
                    // assigns Id on insert.
                    table.PrimaryKey("PK_DoctorSalaryFixedDeductionPerMonth", x => x.Id);
                    // Each insert needs an existing DoctorSalarySettings Id, and deleting that
                    // settings row deletes its deduction rows too.
                    table.ForeignKey(
                        name: "FK_DoctorSalaryFixedDeductionPerMonth_DoctorSalarySettings_DoctorSalarySettingId",
                        column: x => x.DoctorSalarySettingId,
                        principalTable: "DoctorSalarySettings",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table loses every stored monthly deduction, and its foreign key goes
            // with it.
            migrationBuilder.DropTable(
                name: "DoctorSalaryFixedDeductionPerMonth");
        }
    }
}
