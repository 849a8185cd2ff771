/*
 * Removes from the database a foreign key from TblRooms.RoomType to TblBranchs, the BranchTypeId
 * column of TblRoomTypes and two HTML rule columns of TblBranchTypes, with each supporting index.
 * Up drops in the order foreign key, then indexes, then columns; Down recreates in the reverse
 * order: columns, then indexes, then the foreign key.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240806095301_AddRoomType2")]
    public partial class AddRoomType2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first, before the index on the same RoomType column that it
            // relies on.
            migrationBuilder.DropForeignKey(
                name: "FK_TblRooms_TblBranchs_RoomType",
                table: "TblRooms");

            // The index on BranchTypeId is removed before that column is dropped, because SQL
            // Server refuses to drop a column that an index still references.
            migrationBuilder.DropIndex(
                name: "IX_TblRoomTypes_BranchTypeId",
                table: "TblRoomTypes");

            migrationBuilder.DropIndex(
                name: "IX_TblRooms_RoomType",
                table: "TblRooms");

            migrationBuilder.DropColumn(
                name: "BranchTypeId",
                table: "TblRoomTypes");

            migrationBuilder.DropColumn(
                name: "HtmlFooterRules",
                table: "TblBranchTypes");

            migrationBuilder.DropColumn(
                name: "HtmlHeaderRules",
                table: "TblBranchTypes");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The restored columns are nullable, so rows that exist when Down runs get null; the
            // values that Up discarded do not come back.
            migrationBuilder.AddColumn<string>(
                name: "BranchTypeId",
                table: "TblRoomTypes",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "HtmlFooterRules",
                table: "TblBranchTypes",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "HtmlHeaderRules",
                table: "TblBranchTypes",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_TblRoomTypes_BranchTypeId",
                table: "TblRoomTypes",
                column: "BranchTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_TblRooms_RoomType",
                table: "TblRooms",
                column: "RoomType");

            // Added last, once the RoomType index exists again; existing RoomType values must
            // match a TblBranchs Id or this step fails.
            migrationBuilder.AddForeignKey(
                name: "FK_TblRooms_TblBranchs_RoomType",
                table: "TblRooms",
                column: "RoomType",
                principalTable: "TblBranchs",
                principalColumn: "Id");
        }
    }
}
