/*
 * Schema migration for the EF Core ApplicationDbContext. Up adds three nullable nvarchar(max)
 * string columns, one to InsuranceContracts and two to MedicalReceptions, and Down drops the same
 * three to undo it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240122115547_AddInsuranceConytractToReception")]
    public partial class AddInsuranceConytractToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing InsuranceContracts rows get NULL here and the
            // migration needs no default value.
            migrationBuilder.AddColumn<string>(
                name: "FilePath",
                table: "InsuranceContracts",
                type: "nvarchar(max)",
                nullable: true);

            // nvarchar(max) puts no length limit on this text. Like the next column, it is
            // nullable, so existing reception rows stay valid with NULL.
            migrationBuilder.AddColumn<string>(
                name: "InsuranceContractBase64",
                table: "MedicalReceptions",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "InsuranceContractFileName",
                table: "MedicalReceptions",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns deletes the values they hold, so rolling back loses any
            // stored paths and contract text.
            migrationBuilder.DropColumn(
                name: "FilePath",
                table: "InsuranceContracts");

            migrationBuilder.DropColumn(
                name: "InsuranceContractBase64",
                table: "MedicalReceptions");

            migrationBuilder.DropColumn(
                name: "InsuranceContractFileName",
                table: "MedicalReceptions");
        }
    }
}
