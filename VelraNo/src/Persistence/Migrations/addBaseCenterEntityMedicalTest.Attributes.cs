using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260601103312_add-BaseCenterEntity-MedicalTest")]
    public partial class addBaseCenterEntityMedicalTest : Migration
    {
    }
}
