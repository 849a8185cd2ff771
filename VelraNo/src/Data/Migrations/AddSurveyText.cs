/*
 * Adds a nullable SurveyText column to the security.TBL_Page table in Up, and Down drops it again
 * so the two steps mirror each other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240101090648_AddSurveyText")]
    public partial class AddSurveyText : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing page rows simply get NULL and no default
            // value is needed.
            migrationBuilder.AddColumn<string>(
                name: "SurveyText",
                schema: "security",
                table: "TBL_Page",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any survey text stored in it, and running Up again does
            // not bring that text back.
            migrationBuilder.DropColumn(
                name: "SurveyText",
                schema: "security",
                table: "TBL_Page");
        }
    }
}
