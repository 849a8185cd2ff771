using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250615105956_UpdateDepartmentserviceDetailgroups")]
    public partial class UpdateDepartmentserviceDetailgroups : Migration
    {
        public UpdateDepartmentserviceDetailgroups()
        {
        }
    }
}
