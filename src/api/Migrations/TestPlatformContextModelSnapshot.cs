/*
 * Describes, for EF Core's migrations tooling, the current model of the PostgreSQL database behind
 * `TestPlatformContext`: each table, column type, key, index and relationship. The tooling
 * compares this snapshot with the model when a new migration is added and rewrites the file
 * afterwards, so model changes belong in the entity classes or the context. `BuildModel` first
 * declares every entity's columns and keys, then the relationships between them, then the
 * navigations on the principal side. Every relationship is required and cascades on delete, so
 * removing a row removes its dependents down the chain.
 */
using System;
using context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace api.Migrations
{
    [DbContext(typeof(TestPlatformContext))]
    partial class TestPlatformContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Entity types are named by string with their full class names, such as
        /// `models.Assignment`. Renaming a class or namespace therefore shows up as a difference in
        /// the next migration.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The value 63 is PostgreSQL's limit on identifier length, so EF shortens longer
            // generated key and index names to fit.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            // Generated keys use PostgreSQL identity columns created BY DEFAULT, which still
            // accept an explicitly supplied value.
            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            // Join table for the many-to-many link between Assignment and Language, with no model
            // class of its own.
            modelBuilder.Entity("AssignmentLanguage", b =>
                {
                    b.Property<int>("assignmentsid")
                        .HasColumnType("integer");

                    b.Property<int>("languagesid")
                        .HasColumnType("integer");

                    // The composite key allows a pair such as assignment 4 with language 2 to
                    // appear only once.
                    b.HasKey("assignmentsid", "languagesid");

                    // Only `languagesid` gets its own index, because the key's leading column
                    // `assignmentsid` already serves lookups by assignment.
                    b.HasIndex("languagesid");

                    b.ToTable("AssignmentLanguage");
                });

            modelBuilder.Entity("models.Assignment", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    // `IsRequired` makes the column NOT NULL. String properties without it, such
                    // as `Test.link` or `Result.output`, are nullable.
                    b.Property<string>("description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("difficulty")
                        .HasColumnType("integer");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("text");

                    // Like every date column in this snapshot, it maps `DateTime` to timestamp
                    // with time zone.
                    b.Property<DateTime>("released")
                        .HasColumnType("timestamp with time zone");

                    b.HasKey("id");

                    b.ToTable("tbl_assignment");
                });

            modelBuilder.Entity("models.AssignmentUnitTest", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int>("assignmentID")
                        .HasColumnType("integer");

                    b.Property<string>("compileTest")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<int>("languageID")
                        .HasColumnType("integer");

                    b.Property<string>("secretUnitTest")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("startCode")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("unitTest")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("unitTestMethod")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    // These indexes cover the two foreign key columns that the cascades from
                    // Assignment and Language follow.
                    b.HasIndex("assignmentID");

                    b.HasIndex("languageID");

                    b.ToTable("tbl_assignment_unit_test");
                });

            modelBuilder.Entity("models.Attempt", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<string>("code")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<DateTime>("date")
                        .HasColumnType("timestamp with time zone");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<int>("languageVersionID")
                        .HasColumnType("integer");

                    // `resultID` is a plain integer that no relationship uses. The link to Result
                    // is stored the other way, in `Result.attemptID`.
                    b.Property<int>("resultID")
                        .HasColumnType("integer");

                    b.Property<int>("userAssignmentID")
                        .HasColumnType("integer");

                    b.HasKey("id");

                    b.HasIndex("languageVersionID");

                    b.HasIndex("userAssignmentID");

                    b.ToTable("tbl_attempt");
                });

            modelBuilder.Entity("models.Language", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<string>("codeTemplate")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.ToTable("tbl_language");
                });

            modelBuilder.Entity("models.LanguageVersion", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<string>("code")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<int>("languageID")
                        .HasColumnType("integer");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.HasIndex("languageID");

                    b.ToTable("tbl_language_version");
                });

            modelBuilder.Entity("models.Result", b =>
                {
                    // Result is the only entity with a bigint key, so code holding its id needs
                    // long rather than int.
                    b.Property<long>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("id"));

                    b.Property<DateTime>("DateExec")
                        .HasColumnType("timestamp with time zone");

                    b.Property<int>("attemptID")
                        .HasColumnType("integer");

                    b.Property<int>("complete")
                        .HasColumnType("integer");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<string>("output")
                        .HasColumnType("text");

                    // `runtime` is nullable, so a result row can exist with no runtime value.
                    // `complete` is a plain integer with no constraint here.
                    b.Property<long?>("runtime")
                        .HasColumnType("bigint");

                    b.HasKey("id");

                    // The unique index allows at most one result per attempt, which backs the
                    // one-to-one relationship configured below.
                    b.HasIndex("attemptID")
                        .IsUnique();

                    b.ToTable("tbl_result");
                });

            modelBuilder.Entity("models.Test", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    b.Property<string>("link")
                        .HasColumnType("text");

                    b.Property<string>("owner")
                        .HasColumnType("text");

                    // `testTypeID` has no foreign key, so the database checks it against no table.
                    b.Property<int>("testTypeID")
                        .HasColumnType("integer");

                    b.Property<string>("user")
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.ToTable("tbl_test");
                });

            modelBuilder.Entity("models.UserAssignment", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int>("assignmentID")
                        .HasColumnType("integer");

                    b.Property<DateTime>("created")
                        .HasColumnType("timestamp with time zone");

                    b.Property<bool>("isDeleted")
                        .HasColumnType("boolean");

                    // `submissionID` is nullable and takes part in no relationship, so it may be
                    // null or hold any integer.
                    b.Property<int?>("submissionID")
                        .HasColumnType("integer");

                    b.Property<int>("testID")
                        .HasColumnType("integer");

                    b.HasKey("id");

                    b.HasIndex("assignmentID");

                    b.HasIndex("testID");

                    b.ToTable("tbl_user_assignment");
                });

            // Relationships start here, once every entity's columns are declared. Deleting an
            // Assignment or a Language also deletes its join rows.
            modelBuilder.Entity("AssignmentLanguage", b =>
                {
                    b.HasOne("models.Assignment", null)
                        .WithMany()
                        .HasForeignKey("assignmentsid")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("models.Language", null)
                        .WithMany()
                        .HasForeignKey("languagesid")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // A unit test belongs to exactly one Assignment and one Language, and deleting either
            // one removes the unit test rows.
            modelBuilder.Entity("models.AssignmentUnitTest", b =>
                {
                    b.HasOne("models.Assignment", "assignment")
                        .WithMany("unitTests")
                        .HasForeignKey("assignmentID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("models.Language", "language")
                        .WithMany("unitTests")
                        .HasForeignKey("languageID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("assignment");

                    b.Navigation("language");
                });

            // For example, deleting a UserAssignment removes its attempts, and each removed
            // attempt takes its result with it through the cascade on Result.
            modelBuilder.Entity("models.Attempt", b =>
                {
                    b.HasOne("models.LanguageVersion", "languageVersion")
                        .WithMany("attempts")
                        .HasForeignKey("languageVersionID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("models.UserAssignment", "userAssignment")
                        .WithMany("attempts")
                        .HasForeignKey("userAssignmentID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("languageVersion");

                    b.Navigation("userAssignment");
                });

            modelBuilder.Entity("models.LanguageVersion", b =>
                {
                    b.HasOne("models.Language", "language")
                        .WithMany("languageVersions")
                        .HasForeignKey("languageID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("language");
                });

            modelBuilder.Entity("models.Result", b =>
                {
                    // This is a one-to-one link with Result as the dependent that holds the key.
                    // `HasForeignKey` names `models.Result` because in a one-to-one EF cannot
                    // infer which side owns the key.
                    b.HasOne("models.Attempt", "attempt")
                        .WithOne("result")
                        .HasForeignKey("models.Result", "attemptID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("attempt");
                });

            // A UserAssignment joins an Assignment and a Test. Deleting a Test cascades to its
            // user assignments, then their attempts, then those attempts' results.
            modelBuilder.Entity("models.UserAssignment", b =>
                {
                    b.HasOne("models.Assignment", "assignment")
                        .WithMany("userAssignments")
                        .HasForeignKey("assignmentID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("models.Test", "test")
                        .WithMany("userAssignments")
                        .HasForeignKey("testID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("assignment");

                    b.Navigation("test");
                });

            // These blocks declare navigations on the principal side, matching the `WithMany` and
            // `WithOne` names used above.
            modelBuilder.Entity("models.Assignment", b =>
                {
                    b.Navigation("unitTests");

                    b.Navigation("userAssignments");
                });

            modelBuilder.Entity("models.Attempt", b =>
                {
                    // Required here means the model treats an attempt's result as a required
                    // dependent. The database itself enforces only the unique foreign key on
                    // `tbl_result`.
                    b.Navigation("result")
                        .IsRequired();
                });

            // Deleting a language cascades along both collections: versions lead on to attempts
            // and results, and unit tests are removed directly.
            modelBuilder.Entity("models.Language", b =>
                {
                    b.Navigation("languageVersions");

                    b.Navigation("unitTests");
                });

            modelBuilder.Entity("models.LanguageVersion", b =>
                {
                    b.Navigation("attempts");
                });

            modelBuilder.Entity("models.Test", b =>
                {
                    b.Navigation("userAssignments");
                });

            modelBuilder.Entity("models.UserAssignment", b =>
                {
                    b.Navigation("attempts");
                });
#pragma warning restore 612, 618
        }
    }
}
