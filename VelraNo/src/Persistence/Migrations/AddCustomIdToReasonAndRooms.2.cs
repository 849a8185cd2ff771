namespace VelraNo.Persistence.Migrations
{
    using Microsoft.EntityFrameworkCore.Migrations;

    public partial class AddCustomIdToReasonAndRooms : Migration
    {
    }
}
