namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
public partial class _140503281246ReleaseDate : Microsoft.EntityFrameworkCore.Migrations.Migration
{
}
