/*
 * Applies and reverses an Entity Framework Core schema change on the database of
 * ApplicationDbContext. Up adds a nullable link from Patients to SupplementaryInsurances and
 * creates a Families table whose two user references point at Users. Down undoes these steps in
 * reverse dependency order, so that no constraint or index still refers to a column or table when
 * it is dropped.
 */
namespace VelraNo.Data.Migrations
{
    using System;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    
    
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20240108080205_AddFamily")]
    public partial class AddFamily : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing Patients rows get NULL and need no default
            // value.
            migrationBuilder.AddColumn<int>(
                name: "SupplementInuranceId",
                table: "Patients",
                type: "int",
                nullable: true);

            // Id is a SQL Server identity with seed 1 and step 1, so inserted rows get 1, 2, 3 and
            // so on. Every other column is required.
            migrationBuilder.CreateTable(
                name: "Families",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ParentId = table.Column<int>(type: "int", nullable: false),
                    MemberId = table.Column<int>(type: "int", nullable: false),
                    FamilyRelationshipType = table.Column<int>(type: "int", nullable: false),
                    IsFamilyActive = table.Column<bool>(type: "bit", nullable: false),
                    StartDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Families", x => x.Id);
                    // NoAction means that deleting a Users row still referenced through MemberId
                    // fails rather than removing the Families rows.
                    table.ForeignKey(
                        name: "FK_Families_Users_MemberId",
                        column: x => x.MemberId,
                        principalTable: "Users",
                        principalColumn: "Id",
                        onDelete: global::Microsoft.EntityFrameworkCore.Migrations.ReferentialAction.NoAction);
                    // ParentId also references Users.Id. A single user can therefore appear in
                    // both roles.
                    table.ForeignKey(
                        name: "FK_Families_Users_ParentId",
                        column: x => x.ParentId,
                        principalTable: "Users",
                        principalColumn: "Id",
                        onDelete: global::Microsoft.EntityFrameworkCore.Migrations.ReferentialAction.NoAction);
                });

            // The index is created after the column exists and before the foreign key that uses
            // it.
            migrationBuilder.CreateIndex(
                name: "IX_Patients_SupplementInuranceId",
                table: "Patients",
                column: "SupplementInuranceId");

            migrationBuilder.CreateIndex(
                name: "IX_Families_MemberId",
                table: "Families",
                column: "MemberId");

            migrationBuilder.CreateIndex(
                name: "IX_Families_ParentId",
                table: "Families",
                column: "ParentId");

            // This step runs last. It needs the new column and an existing SupplementaryInsurances
            // table with an Id column. Any non-null SupplementInuranceId already stored must match
            // an Id there.
            migrationBuilder.AddForeignKey(
                name: "FK_Patients_SupplementaryInsurances_SupplementInuranceId",
                table: "Patients",
                column: "SupplementInuranceId",
                principalTable: "SupplementaryInsurances",
                principalColumn: "Id",
                onDelete: global::Microsoft.EntityFrameworkCore.Migrations.ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The foreign key is dropped first, because it depends on the column that is removed
            // below.
            migrationBuilder.DropForeignKey(
                name: "FK_Patients_SupplementaryInsurances_SupplementInuranceId",
                table: "Patients");

            // Dropping the table also removes its primary key, its two foreign keys and its two
            // indexes.
            migrationBuilder.DropTable(
                name: "Families");

            // SQL Server will not drop a column that an index still covers, so the index goes
            // before the column.
            migrationBuilder.DropIndex(
                name: "IX_Patients_SupplementInuranceId",
                table: "Patients");

            migrationBuilder.DropColumn(
                name: "SupplementInuranceId",
                table: "Patients");
        }
    }
}
