/*
 * Entity Framework Core migration that adds a required boolean TechnicalAssistant column to both
 * the DoctorOffices and DoctorClinics tables, and removes both columns again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240109114043_AddTechnicalAssistant")]
    public partial class AddTechnicalAssistant : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills the column for rows that already exist, which a non-nullable
            // column would otherwise have no value for.
            migrationBuilder.AddColumn<bool>(
                name: "TechnicalAssistant",
                table: "DoctorOffices",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "TechnicalAssistant",
                table: "DoctorClinics",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the same two columns, so any values stored in them are lost on rollback.
            migrationBuilder.DropColumn(
                name: "TechnicalAssistant",
                table: "DoctorOffices");

            migrationBuilder.DropColumn(
                name: "TechnicalAssistant",
                table: "DoctorClinics");
        }
    }
}
