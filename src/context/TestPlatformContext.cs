/*
 * EF Core context holding one DbSet per entity. By convention each set's property name becomes its
 * table name, so Attempt rows live in tbl_attempt.
 */
using Microsoft.EntityFrameworkCore;
using models;

namespace context
{
    public class TestPlatformContext : DbContext
    {
        public TestPlatformContext(DbContextOptions<TestPlatformContext> options) : base(options)
        {
        }

        public DbSet<Assignment> tbl_assignment { get; set; }
        public DbSet<AssignmentUnitTest> tbl_assignment_unit_test { get; set; }
        public DbSet<Attempt> tbl_attempt { get; set; }
        public DbSet<Language> tbl_language { get; set; }
        public DbSet<LanguageVersion> tbl_language_version { get; set; }
        public DbSet<Result> tbl_result { get; set; }
        public DbSet<Test> tbl_test { get; set; }
        public DbSet<UserAssignment> tbl_user_assignment { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Result holds the foreign key attemptID, which makes it the dependent side, so each
            // attempt has at most one result. Other relationships follow EF Core conventions.
            modelBuilder.Entity<Result>()
                .HasOne(r => r.attempt)
                .WithOne(a => a.result)
                .HasForeignKey<Result>(r => r.attemptID);
        }
    }
}
