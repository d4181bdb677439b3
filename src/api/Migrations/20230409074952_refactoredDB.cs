/*
 * Reshapes the schema so that assignments, unit tests and user assignments point at languages
 * rather than language versions, and moves code templates from versions onto languages. Up drops
 * the old foreign keys and renames columns and indexes. It then converts stored ids and copies
 * data with raw SQL while both old and new columns exist, and adds the new foreign keys only at
 * the end, so they are checked against converted data. Down reverses the steps in mirrored order
 * and rebuilds version links from language links. Data that Up collapses, such as per-version
 * templates, comes back derived from the language and is not restored.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace api.Migrations
{
    /// <inheritdoc />
    public partial class refactoredDB : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every foreign key on a column that is renamed or retargeted is dropped first. The
            // replacements are added at the end of Up, after the data updates, so converted ids
            // are checked against their new principal tables.
            migrationBuilder.DropForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_assignment_assignmentid",
                table: "tbl_assignment_unit_test");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_language_version_languageVersi~",
                table: "tbl_assignment_unit_test");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_language_version_tbl_language_languageid",
                table: "tbl_language_version");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_orphan_test_tbl_test_testid",
                table: "tbl_orphan_test");

            // Several renames only change case, such as testid to testID. PostgreSQL folds
            // unquoted names to lower case, so from here on raw SQL must quote these names, as the
            // statements below do.
            migrationBuilder.RenameColumn(
                name: "testid",
                table: "tbl_orphan_test",
                newName: "testID");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_orphan_test_testid",
                table: "tbl_orphan_test",
                newName: "IX_tbl_orphan_test_testID");

            migrationBuilder.RenameColumn(
                name: "languageid",
                table: "tbl_language_version",
                newName: "languageID");

            // versionName and versionCode become name and code; only the column names change and
            // the values stay as they are.
            migrationBuilder.RenameColumn(
                name: "versionName",
                table: "tbl_language_version",
                newName: "name");

            migrationBuilder.RenameColumn(
                name: "versionCode",
                table: "tbl_language_version",
                newName: "code");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_language_version_languageid",
                table: "tbl_language_version",
                newName: "IX_tbl_language_version_languageID");

            migrationBuilder.RenameColumn(
                name: "assignmentid",
                table: "tbl_assignment_unit_test",
                newName: "assignmentID");

            // The column keeps its values but changes meaning. After this rename it still holds
            // language version ids, and the update that follows rewrites them to language ids; for
            // example, a unit test on version 11 of language 2 ends up with 2. Rows whose id
            // matches no version drop out of that update's join and keep their old value, which
            // the foreign key added later then checks against tbl_language.
            migrationBuilder.RenameColumn(
                name: "languageVersionsid",
                table: "tbl_assignment_unit_test",
                newName: "languageID");

            // the column held language version ids: each unit test takes its version's language
            migrationBuilder.Sql(@"UPDATE tbl_assignment_unit_test ut SET ""languageID"" = lv.""languageID"" FROM tbl_language_version lv WHERE lv.id = ut.""languageID"";");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_assignment_unit_test_assignmentid",
                table: "tbl_assignment_unit_test",
                newName: "IX_tbl_assignment_unit_test_assignmentID");

            // The index is only renamed. It still covers the same column, whose values the update
            // above has rewritten.
            migrationBuilder.RenameIndex(
                name: "IX_tbl_assignment_unit_test_languageVersionsid",
                table: "tbl_assignment_unit_test",
                newName: "IX_tbl_assignment_unit_test_languageID");

            // Existing rows get 0 here as a placeholder until the update further down picks a real
            // language. The foreign key on this column is added last, so the 0 is never checked.
            migrationBuilder.AddColumn<int>(
                name: "languageID",
                table: "tbl_user_assignment",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // The empty default lets the column be non-null on existing rows. A language with no
            // versions matches nothing in the copy below and keeps the empty string. For example,
            // language 2 with versions 10 and 11 takes the template of version 11, the highest id.
            migrationBuilder.AddColumn<string>(
                name: "codeTemplate",
                table: "tbl_language",
                type: "text",
                nullable: false,
                defaultValue: "");

            // each language takes the code template of its newest version
            migrationBuilder.Sql(@"UPDATE tbl_language l SET ""codeTemplate"" = lv.""codeTemplate"" FROM tbl_language_version lv WHERE lv.id = (SELECT max(id) FROM tbl_language_version WHERE ""languageID"" = l.id);");

            // The column is dropped only after the copy above has read it; running these two steps
            // the other way round would lose every template.
            migrationBuilder.DropColumn(
                name: "codeTemplate",
                table: "tbl_language_version");

            // Existing unit tests get an empty string. Down drops this column, so its values do
            // not survive a rollback.
            migrationBuilder.AddColumn<string>(
                name: "secretUnitTest",
                table: "tbl_assignment_unit_test",
                type: "text",
                nullable: false,
                defaultValue: "");

            // This join table between assignments and languages replaces the one between
            // assignments and language versions, which is dropped once its rows are copied.
            migrationBuilder.CreateTable(
                name: "AssignmentLanguage",
                columns: table => new
                {
                    assignmentid = table.Column<int>(type: "integer", nullable: false),
                    languagesid = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows each assignment and language pair only once. That
                    // is why the copy below uses DISTINCT: two versions of one language in the
                    // same assignment would otherwise give the same pair twice. For example,
                    // assignment 5 with versions 10 and 11 of language 2 yields the single row (5,
                    // 2).
                    table.PrimaryKey("PK_AssignmentLanguage", x => new { x.assignmentid, x.languagesid });
                    table.ForeignKey(
                        name: "FK_AssignmentLanguage_tbl_assignment_assignmentid",
                        column: x => x.assignmentid,
                        principalTable: "tbl_assignment",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AssignmentLanguage_tbl_language_languagesid",
                        column: x => x.languagesid,
                        principalTable: "tbl_language",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // each assignment keeps the languages of its language versions, and each user assignment takes one of them
            migrationBuilder.Sql(@"INSERT INTO ""AssignmentLanguage"" (assignmentid, languagesid) SELECT DISTINCT alv.assignmentsid, lv.""languageID"" FROM ""AssignmentLanguageVersion"" alv JOIN tbl_language_version lv ON lv.id = alv.""availableLanguagesid"";");
            // Each user assignment gets the lowest language id among its assignment's languages;
            // languages 2 and 4 give 2. An assignment with no languages makes the subquery return
            // NULL, which the non-null languageID column does not accept, so every such assignment
            // needs at least one language here.
            migrationBuilder.Sql(@"UPDATE tbl_user_assignment ua SET ""languageID"" = (SELECT min(al.languagesid) FROM ""AssignmentLanguage"" al WHERE al.assignmentid = ua.""assigmentID"");");

            // The old join table is dropped only after both statements above have read it.
            migrationBuilder.DropTable(
                name: "AssignmentLanguageVersion");

            migrationBuilder.CreateIndex(
                name: "IX_tbl_user_assignment_languageID",
                table: "tbl_user_assignment",
                column: "languageID");

            // Only the second key column gets its own index. Lookups by assignment can use the
            // primary key, which starts with assignmentid.
            migrationBuilder.CreateIndex(
                name: "IX_AssignmentLanguage_languagesid",
                table: "AssignmentLanguage",
                column: "languagesid");

            // Foreign keys return under names that match the new column names, all with cascade
            // delete.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_assignment_assignmentID",
                table: "tbl_assignment_unit_test",
                column: "assignmentID",
                principalTable: "tbl_assignment",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // This key now references tbl_language instead of tbl_language_version, so deleting a
            // language removes its unit tests.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_language_languageID",
                table: "tbl_assignment_unit_test",
                column: "languageID",
                principalTable: "tbl_language",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_language_version_tbl_language_languageID",
                table: "tbl_language_version",
                column: "languageID",
                principalTable: "tbl_language",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_orphan_test_tbl_test_testID",
                table: "tbl_orphan_test",
                column: "testID",
                principalTable: "tbl_test",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // This key is added after the update above has replaced the placeholder 0, so each
            // user assignment must by now name an existing language. Deleting a language also
            // deletes the user assignments on it.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_user_assignment_tbl_language_languageID",
                table: "tbl_user_assignment",
                column: "languageID",
                principalTable: "tbl_language",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up: the foreign keys go first, including the key on the user assignment
            // language column that Up added.
            migrationBuilder.DropForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_assignment_assignmentID",
                table: "tbl_assignment_unit_test");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_language_languageID",
                table: "tbl_assignment_unit_test");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_language_version_tbl_language_languageID",
                table: "tbl_language_version");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_orphan_test_tbl_test_testID",
                table: "tbl_orphan_test");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_user_assignment_tbl_language_languageID",
                table: "tbl_user_assignment");

            // The index is dropped before its column. The languages chosen for user assignments
            // are discarded and not rebuilt.
            migrationBuilder.DropIndex(
                name: "IX_tbl_user_assignment_languageID",
                table: "tbl_user_assignment");

            migrationBuilder.DropColumn(
                name: "languageID",
                table: "tbl_user_assignment");

            migrationBuilder.DropColumn(
                name: "secretUnitTest",
                table: "tbl_assignment_unit_test");

            // These renames restore the lower-case names that Up replaced, so the raw SQL below
            // refers to languageid on tbl_language_version without quotes.
            migrationBuilder.RenameColumn(
                name: "testID",
                table: "tbl_orphan_test",
                newName: "testid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_orphan_test_testID",
                table: "tbl_orphan_test",
                newName: "IX_tbl_orphan_test_testid");

            migrationBuilder.RenameColumn(
                name: "languageID",
                table: "tbl_language_version",
                newName: "languageid");

            migrationBuilder.RenameColumn(
                name: "name",
                table: "tbl_language_version",
                newName: "versionName");

            migrationBuilder.RenameColumn(
                name: "code",
                table: "tbl_language_version",
                newName: "versionCode");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_language_version_languageID",
                table: "tbl_language_version",
                newName: "IX_tbl_language_version_languageid");

            migrationBuilder.RenameColumn(
                name: "assignmentID",
                table: "tbl_assignment_unit_test",
                newName: "assignmentid");

            // The column is renamed back while it still holds language ids. The update after it
            // maps each id to the lowest version id of that language; for example, language 2 with
            // versions 10 and 11 gives 10. The version picked here need not be the one the test
            // referenced before Up ran.
            migrationBuilder.RenameColumn(
                name: "languageID",
                table: "tbl_assignment_unit_test",
                newName: "languageVersionsid");

            // the column held language ids: each unit test takes a version of its language
            migrationBuilder.Sql(@"UPDATE tbl_assignment_unit_test ut SET ""languageVersionsid"" = (SELECT min(lv.id) FROM tbl_language_version lv WHERE lv.languageid = ut.""languageVersionsid"");");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_assignment_unit_test_assignmentID",
                table: "tbl_assignment_unit_test",
                newName: "IX_tbl_assignment_unit_test_assignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_assignment_unit_test_languageID",
                table: "tbl_assignment_unit_test",
                newName: "IX_tbl_assignment_unit_test_languageVersionsid");

            // The column is added with an empty default and then filled from each version's
            // language, so every version of one language gets the same template.
            migrationBuilder.AddColumn<string>(
                name: "codeTemplate",
                table: "tbl_language_version",
                type: "text",
                nullable: false,
                defaultValue: "");

            // each version takes the code template of its language
            migrationBuilder.Sql(@"UPDATE tbl_language_version lv SET ""codeTemplate"" = l.""codeTemplate"" FROM tbl_language l WHERE l.id = lv.languageid;");

            // This column is dropped only after the copy above has read it.
            migrationBuilder.DropColumn(
                name: "codeTemplate",
                table: "tbl_language");

            // Recreates the join table between assignments and language versions that Up removed.
            migrationBuilder.CreateTable(
                name: "AssignmentLanguageVersion",
                columns: table => new
                {
                    assignmentsid = table.Column<int>(type: "integer", nullable: false),
                    availableLanguagesid = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The table is filled below with every version of every linked language.
                    // Assignment 5 with language 2, whose versions are 10 and 11, gets (5, 10) and
                    // (5, 11). Each version belongs to one language and AssignmentLanguage pairs
                    // are unique, so pairs cannot repeat and no DISTINCT is needed.
                    table.PrimaryKey("PK_AssignmentLanguageVersion", x => new { x.assignmentsid, x.availableLanguagesid });
                    table.ForeignKey(
                        name: "FK_AssignmentLanguageVersion_tbl_assignment_assignmentsid",
                        column: x => x.assignmentsid,
                        principalTable: "tbl_assignment",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AssignmentLanguageVersion_tbl_language_version_availableLan~",
                        column: x => x.availableLanguagesid,
                        principalTable: "tbl_language_version",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // each assignment keeps the versions of its languages
            migrationBuilder.Sql(@"INSERT INTO ""AssignmentLanguageVersion"" (assignmentsid, ""availableLanguagesid"") SELECT al.assignmentid, lv.id FROM ""AssignmentLanguage"" al JOIN tbl_language_version lv ON lv.languageid = al.languagesid;");

            // This table is dropped only after the insert above has read it.
            migrationBuilder.DropTable(
                name: "AssignmentLanguage");

            migrationBuilder.CreateIndex(
                name: "IX_AssignmentLanguageVersion_availableLanguagesid",
                table: "AssignmentLanguageVersion",
                column: "availableLanguagesid");

            // Foreign keys return under their old names and columns. The unit test key points at
            // tbl_language_version again, after the earlier update has turned its values back into
            // version ids.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_assignment_assignmentid",
                table: "tbl_assignment_unit_test",
                column: "assignmentid",
                principalTable: "tbl_assignment",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_assignment_unit_test_tbl_language_version_languageVersi~",
                table: "tbl_assignment_unit_test",
                column: "languageVersionsid",
                principalTable: "tbl_language_version",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_language_version_tbl_language_languageid",
                table: "tbl_language_version",
                column: "languageid",
                principalTable: "tbl_language",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_orphan_test_tbl_test_testid",
                table: "tbl_orphan_test",
                column: "testid",
                principalTable: "tbl_test",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
