/*
 * Entity Framework Core schema migration that unlinks reason-for-reference records from doctors
 * and from the four Salamat and Tamin repository tables, ties each reason to a clinic or an office
 * instead, and gives the two DoctorReasonForReference tables their own DoctorId. Up drops the old
 * foreign keys, then their indexes, then their columns, and only then adds the new columns,
 * indexes and foreign keys. Down does the same kinds of steps in mirror order to bring back the
 * previous shape. The EF Core migrations runner calls these methods in order of the ID in the
 * Migration attribute and records that ID once Up has been applied.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240526055207_Update_Reason_For_Reference")]
    public partial class Update_Reason_For_Reference : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because the database will not drop an index or column
            // that a constraint still depends on. Removing this key is what lets DoctorId leave
            // ReasonForReferences further down.
            migrationBuilder.DropForeignKey(
                name: "FK_ReasonForReferences_Doctors_DoctorId",
                table: "ReasonForReferences");

            // Each of the four repository tables points at ReasonForReferences. Their keys are
            // removed here so that their ReasonForReferenceId columns can be dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_SalamatDrugsRepository_ReasonForReferences_ReasonForReferenceId",
                table: "SalamatDrugsRepository");

            migrationBuilder.DropForeignKey(
                name: "FK_SalamatParaClinicRepository_ReasonForReferences_ReasonForReferenceId",
                table: "SalamatParaClinicRepository");

            migrationBuilder.DropForeignKey(
                name: "FK_TaminDrugsRepository_ReasonForReferences_ReasonForReferenceId",
                table: "TaminDrugsRepository");

            migrationBuilder.DropForeignKey(
                name: "FK_TaminParaClinicRepository_ReasonForReferences_ReasonForReferenceId",
                table: "TaminParaClinicRepository");

            // Indexes are removed before their columns, because on databases such as SQL Server
            // dropping a column that an index still covers fails.
            migrationBuilder.DropIndex(
                name: "IX_TaminParaClinicRepository_ReasonForReferenceId",
                table: "TaminParaClinicRepository");

            migrationBuilder.DropIndex(
                name: "IX_TaminDrugsRepository_ReasonForReferenceId",
                table: "TaminDrugsRepository");

            migrationBuilder.DropIndex(
                name: "IX_SalamatParaClinicRepository_ReasonForReferenceId",
                table: "SalamatParaClinicRepository");

            migrationBuilder.DropIndex(
                name: "IX_SalamatDrugsRepository_ReasonForReferenceId",
                table: "SalamatDrugsRepository");

            migrationBuilder.DropIndex(
                name: "IX_ReasonForReferences_DoctorId",
                table: "ReasonForReferences");

            // Dropping these columns discards their values. Down re-creates the columns empty, so
            // a rollback does not restore the old repository-to-reason links.
            migrationBuilder.DropColumn(
                name: "ReasonForReferenceId",
                table: "TaminParaClinicRepository");

            migrationBuilder.DropColumn(
                name: "ReasonForReferenceId",
                table: "TaminDrugsRepository");

            migrationBuilder.DropColumn(
                name: "ReasonForReferenceId",
                table: "SalamatParaClinicRepository");

            migrationBuilder.DropColumn(
                name: "ReasonForReferenceId",
                table: "SalamatDrugsRepository");

            // DoctorId leaves ReasonForReferences here and reappears below on
            // DoctorReasonForReferenceParaClinics and DoctorReasonForReferenceDrugs, which moves
            // the doctor link onto those two tables.
            migrationBuilder.DropColumn(
                name: "DoctorId",
                table: "ReasonForReferences");

            // ClinicId and OfficeId are nullable, so existing reason rows stay valid with neither
            // one set. The foreign keys added at the end accept those null values.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "ReasonForReferences",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "ReasonForReferences",
                type: "int",
                nullable: true);

            // The column is non-nullable with a default of 0, so every existing row gets DoctorId
            // 0. The foreign key to Doctors added later can therefore only be created if this
            // table is empty or Doctors holds a row with Id 0.
            migrationBuilder.AddColumn<int>(
                name: "DoctorId",
                table: "DoctorReasonForReferenceParaClinics",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "DoctorId",
                table: "DoctorReasonForReferenceDrugs",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Indexes on the new key columns are built before the foreign keys that use them,
            // which matches how EF Core indexes foreign key columns.
            migrationBuilder.CreateIndex(
                name: "IX_ReasonForReferences_ClinicId",
                table: "ReasonForReferences",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_ReasonForReferences_OfficeId",
                table: "ReasonForReferences",
                column: "OfficeId");

            migrationBuilder.CreateIndex(
                name: "IX_DoctorReasonForReferenceParaClinics_DoctorId",
                table: "DoctorReasonForReferenceParaClinics",
                column: "DoctorId");

            migrationBuilder.CreateIndex(
                name: "IX_DoctorReasonForReferenceDrugs_DoctorId",
                table: "DoctorReasonForReferenceDrugs",
                column: "DoctorId");

            // NoAction means the database refuses to delete a Doctors row that is still referenced
            // here, instead of cascading the delete to the link rows.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReasonForReferenceDrugs_Doctors_DoctorId",
                table: "DoctorReasonForReferenceDrugs",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReasonForReferenceParaClinics_Doctors_DoctorId",
                table: "DoctorReasonForReferenceParaClinics",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            // Because ClinicId is nullable, a row with null passes this constraint; only non-null
            // values must match an Id in Clinics.
            migrationBuilder.AddForeignKey(
                name: "FK_ReasonForReferences_Clinics_ClinicId",
                table: "ReasonForReferences",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_ReasonForReferences_Offices_OfficeId",
                table: "ReasonForReferences",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up in mirror order. It removes the new foreign keys first, then their
            // indexes, then the new columns, before the old columns and constraints are rebuilt.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReasonForReferenceDrugs_Doctors_DoctorId",
                table: "DoctorReasonForReferenceDrugs");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReasonForReferenceParaClinics_Doctors_DoctorId",
                table: "DoctorReasonForReferenceParaClinics");

            migrationBuilder.DropForeignKey(
                name: "FK_ReasonForReferences_Clinics_ClinicId",
                table: "ReasonForReferences");

            migrationBuilder.DropForeignKey(
                name: "FK_ReasonForReferences_Offices_OfficeId",
                table: "ReasonForReferences");

            migrationBuilder.DropIndex(
                name: "IX_ReasonForReferences_ClinicId",
                table: "ReasonForReferences");

            migrationBuilder.DropIndex(
                name: "IX_ReasonForReferences_OfficeId",
                table: "ReasonForReferences");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReasonForReferenceParaClinics_DoctorId",
                table: "DoctorReasonForReferenceParaClinics");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReasonForReferenceDrugs_DoctorId",
                table: "DoctorReasonForReferenceDrugs");

            // Removing these columns loses any clinic, office or doctor assignments stored after
            // Up ran.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "ReasonForReferences");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "ReasonForReferences");

            migrationBuilder.DropColumn(
                name: "DoctorId",
                table: "DoctorReasonForReferenceParaClinics");

            migrationBuilder.DropColumn(
                name: "DoctorId",
                table: "DoctorReasonForReferenceDrugs");

            // The column is restored as nullable, so the re-added repository columns start null
            // for every row and the foreign keys added below accept that.
            migrationBuilder.AddColumn<int>(
                name: "ReasonForReferenceId",
                table: "TaminParaClinicRepository",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReasonForReferenceId",
                table: "TaminDrugsRepository",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReasonForReferenceId",
                table: "SalamatParaClinicRepository",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReasonForReferenceId",
                table: "SalamatDrugsRepository",
                type: "int",
                nullable: true);

            // The restored DoctorId is non-nullable with a default of 0. As in Up, the Doctors
            // foreign key added below therefore needs the table empty or a Doctors row with Id 0.
            migrationBuilder.AddColumn<int>(
                name: "DoctorId",
                table: "ReasonForReferences",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // These indexes are recreated before the foreign keys, so every restored key column is
            // indexed again once its constraint exists.
            migrationBuilder.CreateIndex(
                name: "IX_TaminParaClinicRepository_ReasonForReferenceId",
                table: "TaminParaClinicRepository",
                column: "ReasonForReferenceId");

            migrationBuilder.CreateIndex(
                name: "IX_TaminDrugsRepository_ReasonForReferenceId",
                table: "TaminDrugsRepository",
                column: "ReasonForReferenceId");

            migrationBuilder.CreateIndex(
                name: "IX_SalamatParaClinicRepository_ReasonForReferenceId",
                table: "SalamatParaClinicRepository",
                column: "ReasonForReferenceId");

            migrationBuilder.CreateIndex(
                name: "IX_SalamatDrugsRepository_ReasonForReferenceId",
                table: "SalamatDrugsRepository",
                column: "ReasonForReferenceId");

            migrationBuilder.CreateIndex(
                name: "IX_ReasonForReferences_DoctorId",
                table: "ReasonForReferences",
                column: "DoctorId");

            // Foreign keys come last in Down, after the columns and indexes they rely on exist
            // again.
            migrationBuilder.AddForeignKey(
                name: "FK_ReasonForReferences_Doctors_DoctorId",
                table: "ReasonForReferences",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            // Each repository table again references ReasonForReferences with NoAction, so a
            // reason still referenced by any repository row cannot be deleted until that row is
            // changed or removed.
            migrationBuilder.AddForeignKey(
                name: "FK_SalamatDrugsRepository_ReasonForReferences_ReasonForReferenceId",
                table: "SalamatDrugsRepository",
                column: "ReasonForReferenceId",
                principalTable: "ReasonForReferences",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_SalamatParaClinicRepository_ReasonForReferences_ReasonForReferenceId",
                table: "SalamatParaClinicRepository",
                column: "ReasonForReferenceId",
                principalTable: "ReasonForReferences",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_TaminDrugsRepository_ReasonForReferences_ReasonForReferenceId",
                table: "TaminDrugsRepository",
                column: "ReasonForReferenceId",
                principalTable: "ReasonForReferences",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_TaminParaClinicRepository_ReasonForReferences_ReasonForReferenceId",
                table: "TaminParaClinicRepository",
                column: "ReasonForReferenceId",
                principalTable: "ReasonForReferences",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
