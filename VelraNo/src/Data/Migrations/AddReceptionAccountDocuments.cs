/*
 * Entity Framework Core migration that replaces the AccountDocumentId column on Receptions with a
 * separate ReceptionAccountDocuments link table, and removes the PatientId link from
 * AccountingObjects. Down undoes these steps in reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240620091620_AddReceptionAccountDocuments")]
public partial class AddReceptionAccountDocuments : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The foreign key and index go before the PatientId column, because SQL Server refuses to
        // drop a column that a constraint or index still references.
        migrationBuilder.DropForeignKey(
            name: "FK_AccountingObjects_Patients_PatientId",
            table: "AccountingObjects");

        migrationBuilder.DropIndex(
            name: "IX_AccountingObjects_PatientId",
            table: "AccountingObjects");

        // Dropping the column discards its values, and nothing here copies them into the new
        // table.
        migrationBuilder.DropColumn(
            name: "AccountDocumentId",
            table: "Receptions");

        migrationBuilder.DropColumn(
            name: "PatientId",
            table: "AccountingObjects");

        // Each row links one reception to one account document, so a reception can have several
        // rows. Ids start at 1 and step by 1.
        migrationBuilder.CreateTable(
            name: "ReceptionAccountDocuments",
            columns: table => new
            {
                Id = table.Column<int>(type: "int", nullable: false)
                    .Annotation("SqlServer:Identity", "1, 1"),
                ReceptionId = table.Column<int>(type: "int", nullable: false),
                AccountDocumentId = table.Column<int>(type: "int", nullable: false),
                CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                IsDeleted = table.Column<bool>(type: "bit", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_ReceptionAccountDocuments", x => x.Id);
                // With NoAction, SQL Server rejects deleting a reception that still has link rows
                // instead of deleting those rows too.
                table.ForeignKey(
                    name: "FK_ReceptionAccountDocuments_Receptions_ReceptionId",
                    column: x => x.ReceptionId,
                    principalTable: "Receptions",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.NoAction);
            });

        // The index speeds lookups and foreign-key checks by ReceptionId.
        migrationBuilder.CreateIndex(
            name: "IX_ReceptionAccountDocuments_ReceptionId",
            table: "ReceptionAccountDocuments",
            column: "ReceptionId");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The link rows are lost here.
        migrationBuilder.DropTable(
            name: "ReceptionAccountDocuments");

        // Both columns come back nullable, since existing rows get no value.
        migrationBuilder.AddColumn<int>(
            name: "AccountDocumentId",
            table: "Receptions",
            type: "int",
            nullable: true);

        migrationBuilder.AddColumn<int>(
            name: "PatientId",
            table: "AccountingObjects",
            type: "int",
            nullable: true);

        // The index and foreign key need the PatientId column to exist first.
        migrationBuilder.CreateIndex(
            name: "IX_AccountingObjects_PatientId",
            table: "AccountingObjects",
            column: "PatientId");

        migrationBuilder.AddForeignKey(
            name: "FK_AccountingObjects_Patients_PatientId",
            table: "AccountingObjects",
            column: "PatientId",
            principalTable: "Patients",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);
    }
}
