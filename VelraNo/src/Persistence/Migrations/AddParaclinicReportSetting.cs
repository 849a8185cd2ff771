/*
 * Schema migration that adds two nullable binary columns to the CenterSettings table for the
 * paraclinic report header and footer files. Down removes them again.
 */
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260217055824_AddParaclinicReportSetting")]
    public partial class AddParaclinicReportSetting : Migration
    {
        /// <summary>
        /// Both columns are nullable, so existing CenterSettings rows stay valid without any
        /// default value.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<byte[]>(
                name: "ParaClinicReport_FooterFile",
                table: "CenterSettings",
                type: "varbinary(max)",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "ParaClinicReport_HeaderFile",
                table: "CenterSettings",
                type: "varbinary(max)",
                nullable: true);
        }

        /// <summary>
        /// Dropping these columns deletes any header or footer bytes already stored in them, so
        /// rolling back loses that data.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ParaClinicReport_FooterFile",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ParaClinicReport_HeaderFile",
                table: "CenterSettings");
        }
    }
}
