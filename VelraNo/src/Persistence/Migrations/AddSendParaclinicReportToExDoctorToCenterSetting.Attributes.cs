using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241120204133_AddSendParaclinicReportToExDoctorToCenterSetting")]
    public partial class AddSendParaclinicReportToExDoctorToCenterSetting : Migration
    {
    }
}
