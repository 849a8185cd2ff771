#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;

    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250504063433_UpdateParaClinicReportWithDoneServiceId")]
    public partial class UpdateParaClinicReportWithDoneServiceId : Migration
    {
    }
}
