/*
 * Moves the receipt display options from a separate ReceptionReceiptSetting table onto each
 * CenterSettings row. Up drops that table, then adds two accounting flags and nine receipt flags
 * to CenterSettings. Every added column is a non-nullable SQL Server bit that defaults to false.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    public partial class UpdateCenterSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This drop runs before the columns are added, and nothing copies the dropped table's
            // rows into the new columns. Any stored receipt choices are lost, and all centers
            // start with every flag off.
            migrationBuilder.DropTable("ReceptionReceiptSetting");

            // The column is non-nullable, so the default of false is what gives existing
            // CenterSettings rows a value when the column is added.
            migrationBuilder.AddColumn<bool>("Accounting_CalculateEmployeeFee", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("Accounting_UseConsolidatedAccountDocument", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);
            #region ReceptionReceipt

            // The nine columns in this region share the ReceptionReceipt_ prefix and the same
            // non-null bit type with a false default.
            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowAddress", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowCenterName", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowCreatorName", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowDoctorName", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowInsuranceName", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowPaid", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowPayable", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowQueueNumber", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);

            migrationBuilder.AddColumn<bool>("ReceptionReceipt_ShowSupplementInsuranceName", "CenterSettings", type: "bit",
                nullable: false, defaultValue: false);
            #endregion
        }
    }
}
