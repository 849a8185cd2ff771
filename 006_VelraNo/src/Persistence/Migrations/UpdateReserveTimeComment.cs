using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using VelraNo.Persistence.Utilities;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class UpdateReserveTimeComment : Migration
    {
    }
}
