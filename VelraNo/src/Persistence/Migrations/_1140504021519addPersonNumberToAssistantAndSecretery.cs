/*
 * Adds a nullable PersonnelNumber text column, up to 150 characters, to the SecretaryDepartments
 * and AssistantDepartments tables, and Down removes both columns again.
 */
#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260623115005_1140504021519addPersonNumberToAssistantAndSecretery")]
    public partial class _1140504021519addPersonNumberToAssistantAndSecretery : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so existing rows get NULL and the column can be added
            // without backfilling.
            migrationBuilder.AddColumn<string>(
                name: "PersonnelNumber",
                table: "SecretaryDepartments",
                type: "nvarchar(150)",
                maxLength: 150,
                nullable: true);

            // Same definition as on SecretaryDepartments, so both tables store personnel numbers
            // of identical type and length.
            migrationBuilder.AddColumn<string>(
                name: "PersonnelNumber",
                table: "AssistantDepartments",
                type: "nvarchar(150)",
                maxLength: 150,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any personnel numbers stored since Up ran, so rolling
            // back loses that data.
            migrationBuilder.DropColumn(
                name: "PersonnelNumber",
                table: "SecretaryDepartments");

            // Reverses the second AddColumn in Up.
            migrationBuilder.DropColumn(
                name: "PersonnelNumber",
                table: "AssistantDepartments");
        }
    }
}
