/*
 * Entity Framework Core migration whose Up step removes the TaminDrugsRepository table and
 * everything in three other tables that pointed at it. It runs in a fixed order: first the foreign
 * keys, then the table, then the indexes, then the referencing columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240629101824_RemoveTaminDrug")]
    public partial class RemoveTaminDrug : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every foreign key that references TaminDrugsRepository is dropped first, because the
            // database would reject dropping a table that constraints still point at.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorFavoriteDrugs_TaminDrugsRepository_TaminDrugRepoId",
                table: "DoctorFavoriteDrugs");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReasonForReferenceDrugs_TaminDrugsRepository_TaminDrugRepoId",
                table: "DoctorReasonForReferenceDrugs");

            migrationBuilder.DropForeignKey(
                name: "FK_DrugInterferences_TaminDrugsRepository_TaminDrugInterferenceId",
                table: "DrugInterferences");

            // DrugInterferences held two separate links to the same table, so both of its
            // constraints must go.
            migrationBuilder.DropForeignKey(
                name: "FK_DrugInterferences_TaminDrugsRepository_TaminDrugRepositoryId",
                table: "DrugInterferences");

            // Once no constraint refers to it, the table and all its rows can be removed.
            migrationBuilder.DropTable(
                name: "TaminDrugsRepository");

            // Indexes on the referencing columns are dropped before the columns, so no index still
            // covers a column when it is removed.
            migrationBuilder.DropIndex(
                name: "IX_DrugInterferences_TaminDrugInterferenceId",
                table: "DrugInterferences");

            migrationBuilder.DropIndex(
                name: "IX_DrugInterferences_TaminDrugRepositoryId",
                table: "DrugInterferences");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReasonForReferenceDrugs_TaminDrugRepoId",
                table: "DoctorReasonForReferenceDrugs");

            migrationBuilder.DropIndex(
                name: "IX_DoctorFavoriteDrugs_TaminDrugRepoId",
                table: "DoctorFavoriteDrugs");

            // The columns go last, and any values stored in them are discarded.
            migrationBuilder.DropColumn(
                name: "TaminDrugInterferenceId",
                table: "DrugInterferences");

            migrationBuilder.DropColumn(
                name: "TaminDrugRepositoryId",
                table: "DrugInterferences");

            migrationBuilder.DropColumn(
                name: "TaminDrugRepoId",
                table: "DoctorReasonForReferenceDrugs");

            migrationBuilder.DropColumn(
                name: "TaminDrugRepoId",
                table: "DoctorFavoriteDrugs");
        }
    }
}
