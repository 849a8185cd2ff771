using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    public partial class Payments : Migration
    {
    }
}
