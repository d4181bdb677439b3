/*
 * Tests each data-moving migration on its own database, named after the migration, outside the
 * shared server. schemaBefore builds the migration's target tables straight from its target model,
 * without running any earlier migration. It then records that migration and every earlier one in
 * the history table, so the migrator takes the database to be at that migration. Finally it
 * migrates back to the previous id, so only the named migration's Down runs. Each test inserts
 * rows into that older schema and migrates up and down, reading values with scalar.
 */
using context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Xunit;

namespace api.Tests
{
    // each migration on a database that already holds rows: the schema of its model is built, its Down steps back to the
    // schema before it, rows are stored there, and it is migrated up and down again
    public class MigrationTests
    {
        /// <summary>
        /// Migration ids are compared with CompareOrdinal, so their timestamp prefixes set their
        /// order.
        /// </summary>
        const string remodelAssignment = "20230328103307_RemodelAssignment";
        const string refactoredDB = "20230409074952_refactoredDB";

        static TestPlatformContext schemaBefore(string migrationID)
        {
            // For example, remodelAssignment gives the database
            // testplatform_20230328103307_remodelassignment.
            var context = new TestPlatformContext(new DbContextOptionsBuilder<TestPlatformContext>()
                .UseNpgsql($"Host=localhost;Port=5432;Database=testplatform_{migrationID.ToLower()};Username=postgres;Password=postgres").Options);
            context.Database.EnsureDeleted();
            // Create makes only an empty database, unlike EnsureCreated, which would build the
            // current model's tables instead of the migration's.
            context.GetService<IRelationalDatabaseCreator>().Create();

            var migrations = context.GetService<IMigrationsAssembly>();
            // CreateMigration needs the provider name to build the migration; its TargetModel is
            // the model as it stood after that migration, and Initialize prepares it for
            // GetRelationalModel.
            var model = context.GetService<IModelRuntimeInitializer>().Initialize(migrations.CreateMigration(migrations.Migrations[migrationID], "Npgsql.EntityFrameworkCore.PostgreSQL").TargetModel!);
            // A diff from no model yields create operations for every table of that model.
            var operations = context.GetService<IMigrationsModelDiffer>().GetDifferences(null, model.GetRelationalModel());
            context.GetService<IMigrationCommandExecutor>().ExecuteNonQuery(context.GetService<IMigrationsSqlGenerator>().Generate(operations, model), context.GetService<IRelationalConnection>());

            var history = context.GetService<IHistoryRepository>();
            context.Database.ExecuteSqlRaw(history.GetCreateScript());
            // Every id that sorts at or before migrationID is marked applied, matching the tables
            // just built.
            foreach (string id in migrations.Migrations.Keys.Where(id => string.CompareOrdinal(id, migrationID) <= 0))
            {
                context.Database.ExecuteSqlRaw(history.GetInsertScript(new HistoryRow(id, "7.0.2")));
            }
            // The target is the last id sorting strictly before migrationID, or InitialDatabase
            // when none does; either way the named migration is the latest one applied, so its
            // Down runs.
            context.GetService<IMigrator>().Migrate(migrations.Migrations.Keys.LastOrDefault(id => string.CompareOrdinal(id, migrationID) < 0) ?? Migration.InitialDatabase);
            return context;
        }

        /// <summary>
        /// Opens the connection and returns the first column of the first row. Postgres integer
        /// columns come back as int and count(*) as long, hence 1 against 1L in the asserts.
        /// </summary>
        static object? scalar(TestPlatformContext context, string sql)
        {
            using var command = context.Database.GetDbConnection().CreateCommand();
            command.CommandText = sql;
            context.Database.OpenConnection();
            return command.ExecuteScalar();
        }

        [Fact]
        public void remodelAssignment_moves_stored_assignments_with_their_attempts_to_user_assignments_and_back()
        {
            using var context = schemaBefore(remodelAssignment);
            context.Database.ExecuteSqlRaw("""
                insert into "tbl_Result" ("ID", "DateExec", complete, runtime) values (1, now(), 0, 5);
                insert into "tbl_Attempt" (id, "resultID", code, date) values (1, 1, 'code', now());
                insert into "tbl_Assignment" (id, name, difficulty, released, created, submissionid) values (1, 'Add', 0, now(), '2023-03-01', 1);
                update "tbl_Attempt" set "Assignmentid" = 1;
                """);
            var migrator = context.GetService<IMigrator>();

            migrator.Migrate(remodelAssignment);
            // After the Up, the attempt points at user assignment 1, which has the assignment's
            // id, submission and created date.
            Assert.Equal(1, scalar(context, "select \"UserAssignmentid\" from tbl_attempt"));
            Assert.Equal(1L, scalar(context, "select count(*) from tbl_user_assignment where id = 1 and submissionid = 1 and created = '2023-03-01'"));
            // A new row gets id 2, so the id sequence carries on after the copied id 1.
            Assert.Equal(2, scalar(context, "insert into tbl_user_assignment (submissionid, created) values (1, now()) returning id"));

            migrator.Migrate(Migration.InitialDatabase);
            // Going down, the assignment row comes back with its submission and created date.
            Assert.Equal(1L, scalar(context, "select count(*) from \"tbl_Assignment\" where submissionid = 1 and created = '2023-03-01'"));
        }

        [Fact]
        public void refactoredDB_carries_the_languages_and_code_templates_of_stored_rows_and_back()
        {
            using var context = schemaBefore(refactoredDB);
            // version 1 is of language 2 and version 2 of language 1, so a version id read as a language id links the wrong language;
            // ExecuteSqlRaw reads {{}} as {}
            context.Database.ExecuteSqlRaw("""
                insert into tbl_language (id, name, "isDeleted") values (1, 'JavaScript', false), (2, 'Python', false);
                insert into tbl_language_version (id, languageid, "versionCode", "versionName", "codeTemplate", "isDeleted") values (1, 2, 'py3', '3', 'def add(a, b):', false), (2, 1, 'node20', '20', 'function add(a, b) {{}}', false);
                insert into tbl_assignment (id, name, description, difficulty, released, "isDeleted") values (1, 'Add', '', 0, now(), false);
                insert into "AssignmentLanguageVersion" (assignmentsid, "availableLanguagesid") values (1, 2);
                insert into tbl_assignment_unit_test (id, assignmentid, "languageVersionsid", "unitTest", "isDeleted") values (1, 1, 2, '', false);
                insert into tbl_test (id, "testType", "isDeleted") values (1, 0, false);
                insert into tbl_user_assignment (id, "assigmentID", "testID", created, "isDeleted") values (1, 1, 1, now(), false);
                """);
            var migrator = context.GetService<IMigrator>();

            migrator.Migrate(refactoredDB);
            // Version 2 belongs to language 1, so the unit test, the assignment's language link
            // and the user assignment must all name language 1; a 2 here would mean the version id
            // was copied as a language id.
            Assert.Equal(1, scalar(context, "select \"languageID\" from tbl_assignment_unit_test"));
            Assert.Equal(1, scalar(context, "select languagesid from \"AssignmentLanguage\" where assignmentid = 1"));
            Assert.Equal(1, scalar(context, "select \"languageID\" from tbl_user_assignment"));
            // Language 1 takes the code template of its version, read back with single braces.
            Assert.Equal("function add(a, b) {}", scalar(context, "select \"codeTemplate\" from tbl_language where id = 1"));

            migrator.Migrate(remodelAssignment);
            // Going down to remodelAssignment runs refactoredDB's Down, and the links point at
            // version 2 again.
            Assert.Equal(2, scalar(context, "select \"languageVersionsid\" from tbl_assignment_unit_test"));
            Assert.Equal(2, scalar(context, "select \"availableLanguagesid\" from \"AssignmentLanguageVersion\" where assignmentsid = 1"));
            Assert.Equal("function add(a, b) {}", scalar(context, "select \"codeTemplate\" from tbl_language_version where id = 2"));
        }
    }
}
