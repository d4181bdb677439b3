/*
 * Restructures the PostgreSQL schema. Up renames the seven tables to lower snake case, moves each
 * assignment's submission and creation time into a new user-assignment table, and points attempts
 * at that table, while Down undoes all of it. Both methods follow the same order: drop foreign
 * keys, drop primary keys, rename tables, indexes and columns, add the keys back under names that
 * match the new tables, then recreate the foreign keys. Data moves through raw SQL placed after
 * the receiving table or columns exist and before the source columns or table are dropped, so row
 * ids, and the attempt references that hold them, stay valid. The companion Designer class records
 * the model this migration leaves behind.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace api.Migrations
{
    /// <inheritdoc />
    public partial class RemodelAssignment : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The eight foreign keys go first. Each one names an old table or points at a key that
            // is about to be renamed, dropped or repointed, and PostgreSQL will not drop a primary
            // key that a foreign key still references.
            migrationBuilder.DropForeignKey(
                name: "FK_tbl_Assignment_tbl_Attempt_submissionid",
                table: "tbl_Assignment");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_Assignment_tbl_OrphanTest_OrphanTestid",
                table: "tbl_Assignment");

            // Up does not restore this link. Attempts get a new one to the user-assignment table
            // only after that table holds the copied rows.
            migrationBuilder.DropForeignKey(
                name: "FK_tbl_Attempt_tbl_Assignment_Assignmentid",
                table: "tbl_Attempt");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_Attempt_tbl_Result_resultID",
                table: "tbl_Attempt");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_Language_tbl_Assignment_Assignmentid",
                table: "tbl_Language");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_LanguageVersion_tbl_Language_languageid",
                table: "tbl_LanguageVersion");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_LanguageVersion_tbl_UnitTest_UnitTestid",
                table: "tbl_LanguageVersion");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_UnitTest_tbl_Assignment_assignmentid",
                table: "tbl_UnitTest");

            // Primary keys are dropped only so they can be added again under names that follow the
            // renamed tables. The key columns themselves stay as they are.
            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_Result",
                table: "tbl_Result");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_Language",
                table: "tbl_Language");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_Attempt",
                table: "tbl_Attempt");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_Assignment",
                table: "tbl_Assignment");

            // The submission column leaves the assignment table later in Up, so its index is
            // removed here rather than renamed.
            migrationBuilder.DropIndex(
                name: "IX_tbl_Assignment_submissionid",
                table: "tbl_Assignment");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_UnitTest",
                table: "tbl_UnitTest");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_OrphanTest",
                table: "tbl_OrphanTest");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_LanguageVersion",
                table: "tbl_LanguageVersion");

            // The provider quotes identifiers, so PostgreSQL treats tbl_Result and tbl_result as
            // different names. These renames make the stored names match the lower snake case
            // tables the model maps to.
            migrationBuilder.RenameTable(
                name: "tbl_Result",
                newName: "tbl_result");

            migrationBuilder.RenameTable(
                name: "tbl_Language",
                newName: "tbl_language");

            migrationBuilder.RenameTable(
                name: "tbl_Attempt",
                newName: "tbl_attempt");

            migrationBuilder.RenameTable(
                name: "tbl_Assignment",
                newName: "tbl_assignment");

            migrationBuilder.RenameTable(
                name: "tbl_UnitTest",
                newName: "tbl_unit_test");

            migrationBuilder.RenameTable(
                name: "tbl_OrphanTest",
                newName: "tbl_orphan_test");

            migrationBuilder.RenameTable(
                name: "tbl_LanguageVersion",
                newName: "tbl_language_version");

            // Renaming a table leaves its index names unchanged, so each index is renamed here to
            // follow its table. The table argument already uses the new name because every rename
            // above has run.
            migrationBuilder.RenameIndex(
                name: "IX_tbl_Language_Assignmentid",
                table: "tbl_language",
                newName: "IX_tbl_language_Assignmentid");

            // Only the name changes, and the values stay as they were. No foreign key covers this
            // column until the user-assignment rows exist, so nothing checks these ids in between.
            migrationBuilder.RenameColumn(
                name: "Assignmentid",
                table: "tbl_attempt",
                newName: "UserAssignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_Attempt_resultID",
                table: "tbl_attempt",
                newName: "IX_tbl_attempt_resultID");

            // The index follows both the table rename and the column rename made just above.
            migrationBuilder.RenameIndex(
                name: "IX_tbl_Attempt_Assignmentid",
                table: "tbl_attempt",
                newName: "IX_tbl_attempt_UserAssignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_Assignment_OrphanTestid",
                table: "tbl_assignment",
                newName: "IX_tbl_assignment_OrphanTestid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_UnitTest_assignmentid",
                table: "tbl_unit_test",
                newName: "IX_tbl_unit_test_assignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_LanguageVersion_UnitTestid",
                table: "tbl_language_version",
                newName: "IX_tbl_language_version_UnitTestid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_LanguageVersion_languageid",
                table: "tbl_language_version",
                newName: "IX_tbl_language_version_languageid");

            // These keys use the same columns as before, with only the constraint names changed.
            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_result",
                table: "tbl_result",
                column: "ID");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_language",
                table: "tbl_language",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_attempt",
                table: "tbl_attempt",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_assignment",
                table: "tbl_assignment",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_unit_test",
                table: "tbl_unit_test",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_orphan_test",
                table: "tbl_orphan_test",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_language_version",
                table: "tbl_language_version",
                column: "id");

            // The new table gets an identity id like the other tables. Its submissionid is
            // non-nullable, so every user assignment must name an attempt.
            migrationBuilder.CreateTable(
                name: "tbl_user_assignment",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    submissionid = table.Column<int>(type: "integer", nullable: false),
                    created = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_tbl_user_assignment", x => x.id);
                    // This link cascades, so deleting an attempt removes any user assignment whose
                    // submission it is. Together with the attempt's link back to this table, the
                    // two tables now reference each other.
                    table.ForeignKey(
                        name: "FK_tbl_user_assignment_tbl_attempt_submissionid",
                        column: x => x.submissionid,
                        principalTable: "tbl_attempt",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index replaces the submission index that was dropped from the assignment table.
            migrationBuilder.CreateIndex(
                name: "IX_tbl_user_assignment_submissionid",
                table: "tbl_user_assignment",
                column: "submissionid");

            // each stored assignment becomes the user assignment of the same id, which its attempts now name
            migrationBuilder.Sql(@"INSERT INTO tbl_user_assignment (id, submissionid, created) SELECT id, submissionid, created FROM tbl_assignment; SELECT setval(pg_get_serial_sequence('tbl_user_assignment', 'id'), max(id)) FROM tbl_user_assignment;");

            // These columns can leave tbl_assignment only now, because the INSERT above reads both
            // of them; dropping them first would lose every assignment's submission and time. The
            // setval in that SQL moves the identity sequence to the largest copied id, because
            // explicit ids do not advance it. For example, after copying ids 1 to 7, the next
            // generated user assignment gets 8 instead of colliding at 1.
            migrationBuilder.DropColumn(
                name: "created",
                table: "tbl_assignment");

            migrationBuilder.DropColumn(
                name: "submissionid",
                table: "tbl_assignment");

            // The foreign keys come back under names built from the new table names. The
            // orphan-test and language links are optional columns and declare no delete action.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_assignment_tbl_orphan_test_OrphanTestid",
                table: "tbl_assignment",
                column: "OrphanTestid",
                principalTable: "tbl_orphan_test",
                principalColumn: "id");

            // The link from attempt to result is unchanged apart from its name and keeps its
            // cascade, so deleting a result deletes its attempts.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_attempt_tbl_result_resultID",
                table: "tbl_attempt",
                column: "resultID",
                principalTable: "tbl_result",
                principalColumn: "ID",
                onDelete: ReferentialAction.Cascade);

            // This key is added only after the copy. Each non-null value was a valid assignment id
            // under the dropped key, and it now finds the copied user-assignment row with that
            // same id when PostgreSQL checks the constraint.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_attempt_tbl_user_assignment_UserAssignmentid",
                table: "tbl_attempt",
                column: "UserAssignmentid",
                principalTable: "tbl_user_assignment",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_language_tbl_assignment_Assignmentid",
                table: "tbl_language",
                column: "Assignmentid",
                principalTable: "tbl_assignment",
                principalColumn: "id");

            // This link cascades, so deleting a language deletes its versions. The unit-test link
            // below is optional and declares no delete action.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_language_version_tbl_language_languageid",
                table: "tbl_language_version",
                column: "languageid",
                principalTable: "tbl_language",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_language_version_tbl_unit_test_UnitTestid",
                table: "tbl_language_version",
                column: "UnitTestid",
                principalTable: "tbl_unit_test",
                principalColumn: "id");

            // This link cascades, so deleting an assignment deletes its unit tests.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_unit_test_tbl_assignment_assignmentid",
                table: "tbl_unit_test",
                column: "assignmentid",
                principalTable: "tbl_assignment",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down first drops the seven foreign keys Up created. These include the attempt link
            // into tbl_user_assignment, which would otherwise stop that table from being dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_tbl_assignment_tbl_orphan_test_OrphanTestid",
                table: "tbl_assignment");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_attempt_tbl_result_resultID",
                table: "tbl_attempt");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_attempt_tbl_user_assignment_UserAssignmentid",
                table: "tbl_attempt");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_language_tbl_assignment_Assignmentid",
                table: "tbl_language");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_language_version_tbl_language_languageid",
                table: "tbl_language_version");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_language_version_tbl_unit_test_UnitTestid",
                table: "tbl_language_version");

            migrationBuilder.DropForeignKey(
                name: "FK_tbl_unit_test_tbl_assignment_assignmentid",
                table: "tbl_unit_test");

            // Both restored columns are non-nullable, so existing rows need a default when the
            // columns are added: year 1 for created and 0 for submissionid. A row that the UPDATE
            // below cannot match to a user assignment keeps these defaults.
            migrationBuilder.AddColumn<DateTime>(
                name: "created",
                table: "tbl_assignment",
                type: "timestamp with time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.AddColumn<int>(
                name: "submissionid",
                table: "tbl_assignment",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // each assignment takes back the submission and creation time of the user assignment of its id
            migrationBuilder.Sql(@"UPDATE tbl_assignment a SET submissionid = ua.submissionid, created = ua.created FROM tbl_user_assignment ua WHERE ua.id = a.id;");

            // Dropping the table also removes its key, its submissionid index and its foreign key
            // to attempts, so none of them is dropped separately. It has to come after the UPDATE
            // that reads from it.
            migrationBuilder.DropTable(
                name: "tbl_user_assignment");

            // Keys, tables and indexes go back to their capitalised names in the same pattern Up
            // used, which returns the constraint names to what the earlier migrations created.
            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_result",
                table: "tbl_result");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_language",
                table: "tbl_language");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_attempt",
                table: "tbl_attempt");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_assignment",
                table: "tbl_assignment");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_unit_test",
                table: "tbl_unit_test");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_orphan_test",
                table: "tbl_orphan_test");

            migrationBuilder.DropPrimaryKey(
                name: "PK_tbl_language_version",
                table: "tbl_language_version");

            migrationBuilder.RenameTable(
                name: "tbl_result",
                newName: "tbl_Result");

            migrationBuilder.RenameTable(
                name: "tbl_language",
                newName: "tbl_Language");

            migrationBuilder.RenameTable(
                name: "tbl_attempt",
                newName: "tbl_Attempt");

            migrationBuilder.RenameTable(
                name: "tbl_assignment",
                newName: "tbl_Assignment");

            migrationBuilder.RenameTable(
                name: "tbl_unit_test",
                newName: "tbl_UnitTest");

            migrationBuilder.RenameTable(
                name: "tbl_orphan_test",
                newName: "tbl_OrphanTest");

            migrationBuilder.RenameTable(
                name: "tbl_language_version",
                newName: "tbl_LanguageVersion");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_language_Assignmentid",
                table: "tbl_Language",
                newName: "IX_tbl_Language_Assignmentid");

            // Attempts again name assignments through this column. The stored ids are not touched
            // by the rename.
            migrationBuilder.RenameColumn(
                name: "UserAssignmentid",
                table: "tbl_Attempt",
                newName: "Assignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_attempt_resultID",
                table: "tbl_Attempt",
                newName: "IX_tbl_Attempt_resultID");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_attempt_UserAssignmentid",
                table: "tbl_Attempt",
                newName: "IX_tbl_Attempt_Assignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_assignment_OrphanTestid",
                table: "tbl_Assignment",
                newName: "IX_tbl_Assignment_OrphanTestid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_unit_test_assignmentid",
                table: "tbl_UnitTest",
                newName: "IX_tbl_UnitTest_assignmentid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_language_version_UnitTestid",
                table: "tbl_LanguageVersion",
                newName: "IX_tbl_LanguageVersion_UnitTestid");

            migrationBuilder.RenameIndex(
                name: "IX_tbl_language_version_languageid",
                table: "tbl_LanguageVersion",
                newName: "IX_tbl_LanguageVersion_languageid");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_Result",
                table: "tbl_Result",
                column: "ID");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_Language",
                table: "tbl_Language",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_Attempt",
                table: "tbl_Attempt",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_Assignment",
                table: "tbl_Assignment",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_UnitTest",
                table: "tbl_UnitTest",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_OrphanTest",
                table: "tbl_OrphanTest",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_tbl_LanguageVersion",
                table: "tbl_LanguageVersion",
                column: "id");

            // The index is recreated because Up dropped it, now that submissionid is back on the
            // assignment table.
            migrationBuilder.CreateIndex(
                name: "IX_tbl_Assignment_submissionid",
                table: "tbl_Assignment",
                column: "submissionid");

            // This link cascades as before, so deleting an attempt deletes any assignment whose
            // submission it is. It is added after the UPDATE, so the copied submission ids are
            // checked against tbl_Attempt.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_Assignment_tbl_Attempt_submissionid",
                table: "tbl_Assignment",
                column: "submissionid",
                principalTable: "tbl_Attempt",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_Assignment_tbl_OrphanTest_OrphanTestid",
                table: "tbl_Assignment",
                column: "OrphanTestid",
                principalTable: "tbl_OrphanTest",
                principalColumn: "id");

            // Attempts point back at assignments, which reverses the repointing Up made to user
            // assignments.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_Attempt_tbl_Assignment_Assignmentid",
                table: "tbl_Attempt",
                column: "Assignmentid",
                principalTable: "tbl_Assignment",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_Attempt_tbl_Result_resultID",
                table: "tbl_Attempt",
                column: "resultID",
                principalTable: "tbl_Result",
                principalColumn: "ID",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_Language_tbl_Assignment_Assignmentid",
                table: "tbl_Language",
                column: "Assignmentid",
                principalTable: "tbl_Assignment",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_LanguageVersion_tbl_Language_languageid",
                table: "tbl_LanguageVersion",
                column: "languageid",
                principalTable: "tbl_Language",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_tbl_LanguageVersion_tbl_UnitTest_UnitTestid",
                table: "tbl_LanguageVersion",
                column: "UnitTestid",
                principalTable: "tbl_UnitTest",
                principalColumn: "id");

            // This link cascades again, so deleting an assignment deletes its unit tests under the
            // restored names.
            migrationBuilder.AddForeignKey(
                name: "FK_tbl_UnitTest_tbl_Assignment_assignmentid",
                table: "tbl_UnitTest",
                column: "assignmentid",
                principalTable: "tbl_Assignment",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
