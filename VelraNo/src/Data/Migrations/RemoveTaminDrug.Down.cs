/*
 * Reverses a migration that dropped a drug-repository table and its links. The Down step re-adds
 * nullable int link columns to three tables and recreates the TaminDrugsRepository table. It then
 * indexes the new columns and ties them to the table with foreign keys. The order matters: columns
 * and the table must exist before the indexes and foreign keys that name them. The recreated table
 * starts empty and every restored link column starts NULL, so all the new constraints hold at
 * once.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class RemoveTaminDrug : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The columns are added as nullable so that existing rows can take NULL without a
            // default value. This lets the foreign keys added at the end validate against an empty
            // principal table.
            migrationBuilder.AddColumn<int>(
                name: "TaminDrugInterferenceId",
                table: "DrugInterferences",
                type: "int",
                nullable: true);

            // DrugInterferences gets two separate links to the same table. Each one gets its own
            // index and foreign key further down.
            migrationBuilder.AddColumn<int>(
                name: "TaminDrugRepositoryId",
                table: "DrugInterferences",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TaminDrugRepoId",
                table: "DoctorReasonForReferenceDrugs",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TaminDrugRepoId",
                table: "DoctorFavoriteDrugs",
                type: "int",
                nullable: true);

            // Only the table's structure is rebuilt here; none of the rows removed by Up are put
            // back.
            migrationBuilder.CreateTable(
                name: "TaminDrugsRepository",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CreationTime = table.Column<int>(type: "int", nullable: false),
                    LastModificationTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDeleted = table.Column<int>(type: "int", nullable: true),
                    DoctorId = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    GenericCode = table.Column<string>(type: "nvarchar(1000)", maxLength: 1000, nullable: true),
                    TmCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    FormCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    Insurance = table.Column<bool>(type: "bit", nullable: false),
                    BrandCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    ConsumptionUnitCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    DosingUnitCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    PrescriptionUnitCode = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    TmSubject = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true)
                },
                constraints: table =>
                {
                    // The primary key on Id must exist before the foreign keys below can name Id
                    // as their principal column.
                    table.PrimaryKey("PK_TaminDrugsRepository", x => x.Id);
                    // DoctorId is a nullable nvarchar(100), so a repository row may have no
                    // doctor. For the key to be created, Doctors.Id must have a compatible type.
                    // With NoAction, deleting a doctor that is still referenced fails instead of
                    // cascading.
                    table.ForeignKey(
                        name: "FK_TaminDrugsRepository_Doctors_DoctorId",
                        column: x => x.DoctorId,
                        principalTable: "Doctors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // These indexes are created before the foreign keys that use the same columns. They
            // serve joins and the reference checks the database makes when a TaminDrugsRepository
            // row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_DrugInterferences_TaminDrugInterferenceId",
                table: "DrugInterferences",
                column: "TaminDrugInterferenceId");

            migrationBuilder.CreateIndex(
                name: "IX_DrugInterferences_TaminDrugRepositoryId",
                table: "DrugInterferences",
                column: "TaminDrugRepositoryId");

            migrationBuilder.CreateIndex(
                name: "IX_DoctorReasonForReferenceDrugs_TaminDrugRepoId",
                table: "DoctorReasonForReferenceDrugs",
                column: "TaminDrugRepoId");

            migrationBuilder.CreateIndex(
                name: "IX_DoctorFavoriteDrugs_TaminDrugRepoId",
                table: "DoctorFavoriteDrugs",
                column: "TaminDrugRepoId");

            // This index covers the foreign key to Doctors that was declared when the table was
            // created.
            migrationBuilder.CreateIndex(
                name: "IX_TaminDrugsRepository_DoctorId",
                table: "TaminDrugsRepository",
                column: "DoctorId");

            // Each foreign key uses NoAction. A TaminDrugsRepository row cannot be deleted while
            // any referencing row still points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorFavoriteDrugs_TaminDrugsRepository_TaminDrugRepoId",
                table: "DoctorFavoriteDrugs",
                column: "TaminDrugRepoId",
                principalTable: "TaminDrugsRepository",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReasonForReferenceDrugs_TaminDrugsRepository_TaminDrugRepoId",
                table: "DoctorReasonForReferenceDrugs",
                column: "TaminDrugRepoId",
                principalTable: "TaminDrugsRepository",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_DrugInterferences_TaminDrugsRepository_TaminDrugInterferenceId",
                table: "DrugInterferences",
                column: "TaminDrugInterferenceId",
                principalTable: "TaminDrugsRepository",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            // This is the last step because it depends on the TaminDrugRepositoryId column, its
            // index and the recreated table all being in place.
            migrationBuilder.AddForeignKey(
                name: "FK_DrugInterferences_TaminDrugsRepository_TaminDrugRepositoryId",
                table: "DrugInterferences",
                column: "TaminDrugRepositoryId",
                principalTable: "TaminDrugsRepository",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
