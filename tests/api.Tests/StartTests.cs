/*
 * Checks on the running server's database that the model has no changes missing from the
 * migrations snapshot, and that the public schema holds exactly the model's tables, the ones
 * EnsureCreated built at start.
 */
using context;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace api.Tests
{
    [Collection("api")]
    public class StartTests(ApiFactory factory)
    {
        [Fact]
        public void model_equals_the_snapshot_and_the_start_creates_its_tables()
        {
            using var scope = factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<TestPlatformContext>();

            Assert.False(context.Database.HasPendingModelChanges());
            // The column is named "Value" because SqlQueryRaw reads a scalar type from a column of
            // that name.
            var tables = context.Database.SqlQueryRaw<string>("select table_name as \"Value\" from information_schema.tables where table_schema = 'public'").ToList();
            Assert.Equal(context.Model.GetEntityTypes().Select(entity => entity.GetTableName()).Order(), tables.Order());
        }
    }
}
