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
    [Migration("20230328103307_RemodelAssignment")]
    partial class RemodelAssignment
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            modelBuilder.Entity("models.Assignment", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int?>("OrphanTestid")
                        .HasColumnType("integer");

                    b.Property<int>("difficulty")
                        .HasColumnType("integer");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<DateTime>("released")
                        .HasColumnType("timestamp with time zone");

                    b.HasKey("id");

                    b.HasIndex("OrphanTestid");

                    b.ToTable("tbl_assignment");
                });

            modelBuilder.Entity("models.Attempt", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int?>("UserAssignmentid")
                        .HasColumnType("integer");

                    b.Property<string>("code")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<DateTime>("date")
                        .HasColumnType("timestamp with time zone");

                    b.Property<long>("resultID")
                        .HasColumnType("bigint");

                    b.HasKey("id");

                    b.HasIndex("UserAssignmentid");

                    b.HasIndex("resultID");

                    b.ToTable("tbl_attempt");
                });

            modelBuilder.Entity("models.Language", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int?>("Assignmentid")
                        .HasColumnType("integer");

                    b.Property<string>("name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.HasIndex("Assignmentid");

                    b.ToTable("tbl_language");
                });

            modelBuilder.Entity("models.LanguageVersion", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int?>("UnitTestid")
                        .HasColumnType("integer");

                    b.Property<string>("codeTemplate")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("languageid")
                        .HasColumnType("integer");

                    b.Property<string>("versionCode")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("versionName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.HasIndex("UnitTestid");

                    b.HasIndex("languageid");

                    b.ToTable("tbl_language_version");
                });

            modelBuilder.Entity("models.OrphanTest", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<string>("user")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.ToTable("tbl_orphan_test");
                });

            modelBuilder.Entity("models.Result", b =>
                {
                    b.Property<long>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("ID"));

                    b.Property<DateTime>("DateExec")
                        .HasColumnType("timestamp with time zone");

                    b.Property<int>("complete")
                        .HasColumnType("integer");

                    b.Property<long>("runtime")
                        .HasColumnType("bigint");

                    b.HasKey("ID");

                    b.ToTable("tbl_result");
                });

            modelBuilder.Entity("models.UnitTest", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<int>("assignmentid")
                        .HasColumnType("integer");

                    b.Property<string>("unitTest")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("id");

                    b.HasIndex("assignmentid");

                    b.ToTable("tbl_unit_test");
                });

            modelBuilder.Entity("models.UserAssignment", b =>
                {
                    b.Property<int>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("id"));

                    b.Property<DateTime>("created")
                        .HasColumnType("timestamp with time zone");

                    b.Property<int>("submissionid")
                        .HasColumnType("integer");

                    b.HasKey("id");

                    b.HasIndex("submissionid");

                    b.ToTable("tbl_user_assignment");
                });

            modelBuilder.Entity("models.Assignment", b =>
                {
                    b.HasOne("models.OrphanTest", null)
                        .WithMany("assignments")
                        .HasForeignKey("OrphanTestid");
                });

            modelBuilder.Entity("models.Attempt", b =>
                {
                    b.HasOne("models.UserAssignment", null)
                        .WithMany("attempts")
                        .HasForeignKey("UserAssignmentid");

                    b.HasOne("models.Result", "result")
                        .WithMany()
                        .HasForeignKey("resultID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("result");
                });

            modelBuilder.Entity("models.Language", b =>
                {
                    b.HasOne("models.Assignment", null)
                        .WithMany("languages")
                        .HasForeignKey("Assignmentid");
                });

            modelBuilder.Entity("models.LanguageVersion", b =>
                {
                    b.HasOne("models.UnitTest", null)
                        .WithMany("languageVersions")
                        .HasForeignKey("UnitTestid");

                    b.HasOne("models.Language", "language")
                        .WithMany("versions")
                        .HasForeignKey("languageid")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("language");
                });

            modelBuilder.Entity("models.UnitTest", b =>
                {
                    b.HasOne("models.Assignment", "assignment")
                        .WithMany("unitTests")
                        .HasForeignKey("assignmentid")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("assignment");
                });

            modelBuilder.Entity("models.UserAssignment", b =>
                {
                    b.HasOne("models.Attempt", "submission")
                        .WithMany()
                        .HasForeignKey("submissionid")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("submission");
                });

            modelBuilder.Entity("models.Assignment", b =>
                {
                    b.Navigation("languages");

                    b.Navigation("unitTests");
                });

            modelBuilder.Entity("models.Language", b =>
                {
                    b.Navigation("versions");
                });

            modelBuilder.Entity("models.OrphanTest", b =>
                {
                    b.Navigation("assignments");
                });

            modelBuilder.Entity("models.UnitTest", b =>
                {
                    b.Navigation("languageVersions");
                });

            modelBuilder.Entity("models.UserAssignment", b =>
                {
                    b.Navigation("attempts");
                });
#pragma warning restore 612, 618
        }
    }
}
