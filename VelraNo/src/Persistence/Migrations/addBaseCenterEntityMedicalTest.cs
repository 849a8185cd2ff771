/*
 * An EF Core migration that lets each MedicalTests row optionally point to a clinic and an office.
 * Up adds both links, and Down removes them in reverse dependency order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable
namespace VelraNo.Persistence.Migrations{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260601103312_add-BaseCenterEntity-MedicalTest")]
    public partial class addBaseCenterEntityMedicalTest : Migration{
        protected override void Up(MigrationBuilder m){
            // The columns are nullable, so existing MedicalTests rows stay valid with no clinic or
            // office set.
            m.AddColumn<int>("ClinicId","MedicalTests","int",nullable:true);
            m.AddColumn<int>("OfficeId","MedicalTests","int",nullable:true);
            m.CreateIndex("IX_MedicalTests_ClinicId","MedicalTests","ClinicId");
            m.CreateIndex("IX_MedicalTests_OfficeId","MedicalTests","OfficeId");
            // No onDelete is passed, so these keys use the builder's default referential action.
            m.AddForeignKey("FK_MedicalTests_Clinics_ClinicId","MedicalTests","ClinicId","Clinics",principalColumn:"Id");
            m.AddForeignKey("FK_MedicalTests_Offices_OfficeId","MedicalTests","OfficeId","Offices",principalColumn:"Id");
        }
        protected override void Down(MigrationBuilder m){
            // The foreign keys are dropped first because they depend on the columns removed below.
            m.DropForeignKey("FK_MedicalTests_Clinics_ClinicId","MedicalTests");
            m.DropForeignKey("FK_MedicalTests_Offices_OfficeId","MedicalTests");
            m.DropIndex("IX_MedicalTests_ClinicId","MedicalTests");
            m.DropIndex("IX_MedicalTests_OfficeId","MedicalTests");
            m.DropColumn("ClinicId","MedicalTests");
            m.DropColumn("OfficeId","MedicalTests");
        }
    }
}
